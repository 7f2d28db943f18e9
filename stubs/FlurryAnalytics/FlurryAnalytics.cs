// A plain stand-in for the analytics plugin (no analytics service here): it records each event
// with its parameters and writes it to the log instead of sending it.
using System;
using System.Collections.Generic;

public class FlurryAnalytics
{
    public class LoggedEvent
    {
        public string name;
        public string[] parameters;
        public bool timed;
    }

    public static readonly FlurryAnalytics Instance = new FlurryAnalytics();

    /// <summary>
    /// Every event logged since the start, oldest first.
    /// </summary>
    public readonly List<LoggedEvent> events = new List<LoggedEvent>();

    public void LogEvent(string eventName)
    {
        LogEvent(eventName, new string[0], false);
    }

    public void LogEvent(string eventName, string[] parameters, bool timed)
    {
        events.Add(new LoggedEvent { name = eventName, parameters = parameters, timed = timed });
        Console.WriteLine("[Analytics] " + eventName + (parameters.Length > 0 ? " " + string.Join(", ", parameters) : "") + (timed ? " (timed)" : ""));
    }
}
