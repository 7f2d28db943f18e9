// A plain stand-in for the Unity engine: the host's driver. It holds the scene's objects, runs
// frames in the engine's order, feeds input and the screen, and loads levels through a hook.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class EngineHost
	{
		private static readonly List<GameObject> objects = new List<GameObject> ();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour> ();
		private static readonly List<Object> toDestroy = new List<Object> ();
		private static string dataPath;
		private static float fixedTimeLeft;
		internal static string pendingLevel;

		/// <summary>Called by Application.LoadLevel with the scene's name, once the old scene is cleared: the host fills the scene.</summary>
		public static Action<string> LoadLevelHook;

		/// <summary>Exceptions thrown by the game's scripts during engine calls (logged, and the frame goes on, as in the engine).</summary>
		public static readonly List<Exception> Errors = new List<Exception> ();

		/// <summary>The addresses given to Application.OpenURL.</summary>
		public static readonly List<string> OpenedUrls = new List<string> ();

		/// <summary>Host names WWW sends to another address ("name" -> "127.0.0.1:port"); also read from UNITY_WWW_HOSTS="name=127.0.0.1:port,...".</summary>
		public static readonly Dictionary<string, string> WwwHostMap = new Dictionary<string, string> (StringComparer.OrdinalIgnoreCase);

		/// <summary>The Resources folder; by default the one beside the running assembly.</summary>
		public static string ResourcesPath = Path.Combine (AppContext.BaseDirectory, "Resources");

		static EngineHost ()
		{
			string hosts = Environment.GetEnvironmentVariable ("UNITY_WWW_HOSTS");
			if (!string.IsNullOrEmpty (hosts)) {
				foreach (string pair in hosts.Split (',')) {
					int eq = pair.IndexOf ('=');
					if (eq > 0) {
						WwwHostMap [pair.Substring (0, eq).Trim ()] = pair.Substring (eq + 1).Trim ();
					}
				}
			}
			AppDomain.CurrentDomain.ProcessExit += (s, e) => PlayerPrefs.Flush ();
		}

		/// <summary>The folder of PlayerPrefs (Application.persistentDataPath): UNITY_DATA_PATH, else a folder under the temp dir.</summary>
		public static string DataPath {
			get {
				if (dataPath == null) {
					dataPath = Environment.GetEnvironmentVariable ("UNITY_DATA_PATH");
					if (string.IsNullOrEmpty (dataPath)) {
						dataPath = Path.Combine (Path.GetTempPath (), "unity-standin-data");
					}
				}
				return dataPath;
			}
			set {
				PlayerPrefs.Flush ();
				dataPath = value;
				PlayerPrefs.Forget ();
			}
		}

		/// <summary>Drops every object, coroutine and invoke, the time, the input, the screen size and the level hook.</summary>
		public static void Reset ()
		{
			foreach (GameObject go in objects) {
				go.destroyed = true;
				foreach (Component c in go.components) {
					c.destroyed = true;
				}
			}
			objects.Clear ();
			behaviours.Clear ();
			toDestroy.Clear ();
			Coroutines.Reset ();
			Physics.Reset ();
			Animation.Reset ();
			Resources.Forget ();
			PlayerPrefs.Flush ();
			PlayerPrefs.Forget ();
			Time.Reset ();
			Input.Reset ();
			GUI.Reset ();
			Screen.width = 1024;
			Screen.height = 768;
			LoadLevelHook = null;
			pendingLevel = null;
			fixedTimeLeft = 0f;
			Errors.Clear ();
			OpenedUrls.Clear ();
		}

		public static void SetScreen (int width, int height)
		{
			Screen.width = width;
			Screen.height = height;
		}

		/// <summary>The mouse position (pixels, origin bottom left) and whether the left button is held.</summary>
		public static void SetMouse (Vector3 position, bool down)
		{
			Input.mousePos = position;
			Input.mouseHeld = down;
		}

		/// <summary>The touches of the next frame (only that frame).</summary>
		public static void SetTouches (params Touch[] touches)
		{
			Input.nextTouches = touches;
		}

		public static void SetKey (KeyCode key, bool down)
		{
			if (down) {
				Input.keysHeld.Add (key);
			} else {
				Input.keysHeld.Remove (key);
			}
		}

		public static void SetKey (string key, bool down)
		{
			SetKey ((KeyCode)Enum.Parse (typeof(KeyCode), key, true), down);
		}

		/// <summary>Sends OnApplicationPause(paused) to the scripts, as the engine does when the app goes to the background.</summary>
		public static void Pause (bool paused)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray ()) {
				if (mb.awoken && !mb.destroyed && mb.gameObject.activeInHierarchy) {
					mb.Call ("OnApplicationPause", paused);
				}
			}
			PlayerPrefs.Flush ();
		}

		/// <summary>Sends OnApplicationQuit to the scripts and saves PlayerPrefs.</summary>
		public static void Quit ()
		{
			foreach (MonoBehaviour mb in behaviours.ToArray ()) {
				if (mb.awoken && !mb.destroyed && mb.gameObject.activeInHierarchy) {
					mb.Call ("OnApplicationQuit");
				}
			}
			PlayerPrefs.Flush ();
		}

		public static void Frames (int n, float dt)
		{
			for (int i = 0; i < n; i++) {
				Frame (dt);
			}
		}

		/// <summary>One frame: Start, FixedUpdate and physics steps, Update, invokes and coroutines,
		/// animation, LateUpdate, OnGUI, end-of-frame coroutines, destroys and a level load.</summary>
		public static void Frame (float dt)
		{
			Time.BeginFrame (dt);
			Input.BeginFrame ();
			RunStarts ();
			fixedTimeLeft += Time.deltaTime;
			while (Time.fixedDeltaTime > 0f && fixedTimeLeft >= Time.fixedDeltaTime - 1e-6f) {
				fixedTimeLeft -= Time.fixedDeltaTime;
				Time.inFixedStep = true;
				CallAll ("FixedUpdate");
				Physics.Step (Time.fixedDeltaTime);
				Time.inFixedStep = false;
			}
			RunStarts ();
			CallAll ("Update");
			Coroutines.TickInvokes ();
			Coroutines.Tick (false);
			Animation.Step (Time.deltaTime);
			CallAll ("LateUpdate");
			GUI.BeginFrame ();
			CallAll ("OnGUI");
			Coroutines.Tick (true);
			EndOfFrame ();
			PlayerPrefs.Flush ();
		}

		private static void RunStarts ()
		{
			foreach (MonoBehaviour mb in behaviours.ToArray ()) {
				if (!mb.started) {
					mb.CallStart ();
				}
			}
		}

		private static void CallAll (string message)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray ()) {
				if (mb.IsLive && mb.started) {
					mb.Call (message);
				}
			}
		}

		private static void EndOfFrame ()
		{
			foreach (Object d in toDestroy.ToArray ()) {
				DestroyNow (d);
			}
			toDestroy.Clear ();
			if (pendingLevel != null) {
				string level = pendingLevel;
				foreach (GameObject go in objects.ToArray ()) {
					if (go.transform.parent == null && !go.keepOnLoad && (go.hideFlags & HideFlags.DontSave) == 0) {
						DestroyNow (go);
					}
				}
				Time.timeSinceLevelLoad = 0f;
				if (LoadLevelHook != null) {
					LoadLevelHook (level);
				}
				if (pendingLevel == level) {
					pendingLevel = null;
				}
			}
		}

		internal static IEnumerable<GameObject> SceneObjects ()
		{
			return objects.ToArray ();
		}

		// New objects (a clone's tree, or one made with new) join the scene; the active ones wake.
		internal static void AddToScene (List<GameObject> made)
		{
			foreach (GameObject go in made) {
				go.inScene = true;
				objects.Add (go);
				foreach (Component c in go.components) {
					if (c is MonoBehaviour) {
						behaviours.Add ((MonoBehaviour)c);
					}
				}
			}
			foreach (GameObject go in made) {
				if (go.activeInHierarchy) {
					foreach (Component c in go.components.ToArray ()) {
						if (c is MonoBehaviour) {
							((MonoBehaviour)c).Activate ();
						}
					}
				}
			}
		}

		// The object became active (or inactive) in the hierarchy: OnEnable or OnDisable down its tree.
		internal static void ActivationChanged (GameObject go, bool active)
		{
			foreach (Component c in go.components.ToArray ()) {
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.destroyed) {
					continue;
				}
				if (active) {
					mb.Activate ();
				} else {
					mb.Deactivate ();
					Coroutines.StopAll (mb);
				}
			}
			foreach (Transform child in go.transform.children.ToArray ()) {
				if (child.gameObject.activeSelf) {
					ActivationChanged (child.gameObject, active);
				}
			}
		}

		internal static void DestroyLater (Object obj)
		{
			toDestroy.Add (obj);
		}

		internal static void DestroyNow (Object obj)
		{
			if (obj.destroyed) {
				return;
			}
			GameObject go = obj as GameObject;
			Component comp = obj as Component;
			if (go != null) {
				List<GameObject> tree = new List<GameObject> ();
				Tree (go, tree);
				foreach (GameObject g in tree) {
					foreach (Component c in g.components.ToArray ()) {
						if (c is MonoBehaviour) {
							((MonoBehaviour)c).Deactivate ();
						}
					}
				}
				foreach (GameObject g in tree) {
					foreach (Component c in g.components.ToArray ()) {
						RemoveComponent (c);
					}
					g.destroyed = true;
					objects.Remove (g);
				}
				go.transform.AttachTo (null);
			} else if (comp != null) {
				if (comp is Transform) {
					return;
				}
				if (comp is MonoBehaviour) {
					((MonoBehaviour)comp).Deactivate ();
				}
				RemoveComponent (comp);
				comp.gameObject.components.Remove (comp);
			} else {
				obj.destroyed = true;
			}
		}

		private static void RemoveComponent (Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && !mb.destroyed) {
				Coroutines.StopAll (mb);
				Coroutines.CancelInvokes (mb, null);
				if (mb.awoken) {
					mb.Call ("OnDestroy");
				}
				behaviours.Remove (mb);
			}
			c.destroyed = true;
		}

		private static void Tree (GameObject go, List<GameObject> into)
		{
			into.Add (go);
			foreach (Transform child in go.transform.children) {
				Tree (child.gameObject, into);
			}
		}

		internal static void LogException (Exception e)
		{
			Errors.Add (e);
			Console.Error.WriteLine (e);
		}
	}
}
