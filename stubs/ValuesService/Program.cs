// Starts the values web service stand-in: ValuesService [port] [data file]
// (defaults: port 8090, values.json beside the program).
using System;
using System.IO;
using System.Threading;

internal static class Program
{
    public static void Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : 8090;
        string dataPath = args.Length > 1 ? args[1] : Path.Combine(AppContext.BaseDirectory, "values.json");

        ValuesServer server = new ValuesServer(port, dataPath);
        server.Start();
        Console.WriteLine("[ValuesService] serving " + dataPath + " on http://127.0.0.1:" + port + "/ (Ctrl+C stops)");
        Thread.Sleep(Timeout.Infinite);
    }
}
