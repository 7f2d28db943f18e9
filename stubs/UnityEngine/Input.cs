// A plain stand-in for the Unity engine: touches, mouse and keys, as the host feeds them
// (EngineHost.SetTouches, SetMouse, SetKey).
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase
	{
		Began = 0,
		Moved = 1,
		Stationary = 2,
		Ended = 3,
		Canceled = 4
	}

	/// <summary>
	/// Only a few of Unity's key codes are defined here, each with the same number as in Unity.
	/// </summary>
	public enum KeyCode
	{
		None = 0,
		Alpha1 = 49,
		Alpha2 = 50,
		A = 97,
		M = 109,
		P = 112,
		S = 115,
		T = 116,
		U = 117,
		W = 119,
		Z = 122,
		UpArrow = 273,
		DownArrow = 274
	}

	public struct Touch
	{
		/// <summary>A touch for the host to feed.</summary>
		public Touch (int fingerId, Vector2 position, TouchPhase phase)
		{
			this.fingerId = fingerId;
			this.position = position;
			this.phase = phase;
		}

		public int fingerId { get; private set; }

		public Vector2 position { get; private set; }

		public TouchPhase phase { get; private set; }
	}

	public sealed class Input
	{
		internal static Vector3 mousePos;
		internal static bool mouseHeld;
		private static bool mouseWasHeld, mouseDown, mouseUp;
		internal static Touch[] nextTouches = new Touch[0];
		private static Touch[] frameTouches = new Touch[0];
		internal static readonly HashSet<KeyCode> keysHeld = new HashSet<KeyCode> ();
		private static readonly HashSet<KeyCode> keysBefore = new HashSet<KeyCode> ();
		private static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode> ();
		private static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode> ();

		internal static void BeginFrame ()
		{
			mouseDown = mouseHeld && !mouseWasHeld;
			mouseUp = !mouseHeld && mouseWasHeld;
			mouseWasHeld = mouseHeld;
			frameTouches = nextTouches ?? new Touch[0];
			nextTouches = new Touch[0];
			keysDown.Clear ();
			keysUp.Clear ();
			foreach (KeyCode k in keysHeld) {
				if (!keysBefore.Contains (k)) {
					keysDown.Add (k);
				}
			}
			foreach (KeyCode k in keysBefore) {
				if (!keysHeld.Contains (k)) {
					keysUp.Add (k);
				}
			}
			keysBefore.Clear ();
			keysBefore.UnionWith (keysHeld);
		}

		internal static void Reset ()
		{
			mousePos = Vector3.zero;
			mouseHeld = mouseWasHeld = mouseDown = mouseUp = false;
			nextTouches = frameTouches = new Touch[0];
			keysHeld.Clear ();
			keysBefore.Clear ();
			keysDown.Clear ();
			keysUp.Clear ();
		}

		public static Touch[] touches { get { return (Touch[])frameTouches.Clone (); } }

		public static int touchCount { get { return frameTouches.Length; } }

		public static Touch GetTouch (int index)
		{
			return frameTouches [index];
		}

		public static Vector3 mousePosition { get { return mousePos; } }

		/// <summary>
		/// Only the left button (0) is tracked here, so buttons 1 and 2 always read false, unlike
		/// Unity, which reports the right and middle buttons too.
		/// </summary>
		public static bool GetMouseButton (int button)
		{
			return button == 0 && mouseHeld;
		}

		public static bool GetMouseButtonDown (int button)
		{
			return button == 0 && mouseDown;
		}

		public static bool GetMouseButtonUp (int button)
		{
			return button == 0 && mouseUp;
		}

		public static bool GetKeyDown (KeyCode key)
		{
			return keysDown.Contains (key);
		}

		public static bool GetKeyUp (KeyCode key)
		{
			return keysUp.Contains (key);
		}
	}
}
