// A plain stand-in for the Unity engine: log lines go to the console; the debug and gizmo
// drawing draws nothing.
using System;

namespace UnityEngine
{
	public sealed class Debug
	{
		public static void Log (object message)
		{
			Console.WriteLine (message);
		}

		public static void LogWarning (object message)
		{
			Console.Error.WriteLine ("Warning: " + message);
		}

		internal static void LogError (object message)
		{
			Console.Error.WriteLine ("Error: " + message);
		}

		public static void Break ()
		{
		}

		public static void DrawRay (Vector3 start, Vector3 dir, Color color)
		{
		}

		public static void DrawRay (Vector3 start, Vector3 dir, Color color, float duration)
		{
		}
	}

	public sealed class Gizmos
	{
		public static Color color { set { } }

		public static void DrawLine (Vector3 from, Vector3 to)
		{
		}

		public static void DrawWireSphere (Vector3 center, float radius)
		{
		}
	}
}
