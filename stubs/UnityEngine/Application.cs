// A plain stand-in for the Unity engine: level loading (through the host's hook), the frame
// rate setting, OpenURL (recorded) and the quality level.
namespace UnityEngine
{
	public sealed class Application
	{
		/// <summary>True from LoadLevel until the level is loaded at the end of the frame.</summary>
		public static bool isLoadingLevel { get { return EngineHost.pendingLevel != null; } }

		public static int targetFrameRate { get; set; } = -1;

		/// <summary>The host's data folder (EngineHost.DataPath), made when asked for.</summary>
		public static string persistentDataPath {
			get {
				System.IO.Directory.CreateDirectory (EngineHost.DataPath);
				return EngineHost.DataPath;
			}
		}

		/// <summary>At the end of the frame the objects not kept with DontDestroyOnLoad go, and
		/// EngineHost.LoadLevelHook fills the scene.</summary>
		public static void LoadLevel (string name)
		{
			EngineHost.pendingLevel = name;
		}

		public static void OpenURL (string url)
		{
			EngineHost.OpenedUrls.Add (url);
		}
	}

	public sealed class QualitySettings : Object
	{
		private static int level = 3;

		private QualitySettings ()
		{
		}

		public static int GetQualityLevel ()
		{
			return level;
		}

		public static void SetQualityLevel (int index)
		{
			level = index;
		}
	}
}
