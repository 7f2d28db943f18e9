// A plain stand-in for the Unity engine: player preferences, kept in a file (PlayerPrefs.json)
// in the data folder (EngineHost.DataPath), written at the end of each frame that changed them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public sealed class PlayerPrefs
	{
		private static readonly object sync = new object ();
		// key -> [kind ("int", "float" or "string"), value]
		private static Dictionary<string, string[]> values;
		private static bool dirty;

		private static string FilePath { get { return Path.Combine (EngineHost.DataPath, "PlayerPrefs.json"); } }

		private static Dictionary<string, string[]> Values {
			get {
				if (values == null) {
					values = new Dictionary<string, string[]> ();
					if (File.Exists (FilePath)) {
						values = JsonSerializer.Deserialize<Dictionary<string, string[]>> (File.ReadAllText (FilePath)) ?? values;
					}
				}
				return values;
			}
		}

		internal static void Flush ()
		{
			lock (sync) {
				if (!dirty || values == null) {
					return;
				}
				Directory.CreateDirectory (EngineHost.DataPath);
				File.WriteAllText (FilePath, JsonSerializer.Serialize (values));
				dirty = false;
			}
		}

		// Drops the values held in memory; they are read again from the file.
		internal static void Forget ()
		{
			lock (sync) {
				values = null;
				dirty = false;
			}
		}

		private static void Set (string key, string kind, string value)
		{
			lock (sync) {
				Values [key] = new string[] { kind, value };
				dirty = true;
			}
		}

		private static string Get (string key, string kind)
		{
			lock (sync) {
				string[] v;
				return Values.TryGetValue (key, out v) && v [0] == kind ? v [1] : null;
			}
		}

		public static bool HasKey (string key)
		{
			lock (sync) {
				return Values.ContainsKey (key);
			}
		}

		public static void DeleteKey (string key)
		{
			lock (sync) {
				dirty |= Values.Remove (key);
			}
		}

		public static void SetInt (string key, int value)
		{
			Set (key, "int", value.ToString (CultureInfo.InvariantCulture));
		}

		public static void SetFloat (string key, float value)
		{
			Set (key, "float", value.ToString ("R", CultureInfo.InvariantCulture));
		}

		public static void SetString (string key, string value)
		{
			Set (key, "string", value);
		}

		public static int GetInt (string key)
		{
			string v = Get (key, "int");
			return v == null ? 0 : int.Parse (v, CultureInfo.InvariantCulture);
		}

		public static float GetFloat (string key)
		{
			return GetFloat (key, 0f);
		}

		public static float GetFloat (string key, float defaultValue)
		{
			string v = Get (key, "float");
			return v == null ? defaultValue : float.Parse (v, CultureInfo.InvariantCulture);
		}

		public static string GetString (string key)
		{
			return Get (key, "string") ?? "";
		}
	}
}
