// A plain stand-in for the Unity engine: the immediate-mode GUI. It draws nothing; a button
// returns true in the frame the host presses the mouse (or a touch begins) inside its rect.
using System.Collections.Generic;

namespace UnityEngine
{
	public class GUI
	{
		public static Color color { get; set; } = new Color (1f, 1f, 1f, 1f);

		internal static void Reset ()
		{
			color = new Color (1f, 1f, 1f, 1f);
		}

		internal static void BeginFrame ()
		{
			GUILayout.BeginFrame ();
		}

		public static bool Button (Rect position, string text)
		{
			return Pressed (position);
		}

		public static void DrawTexture (Rect position, Texture image)
		{
		}

		// A press this frame inside the rect (GUI space: origin top left).
		internal static bool Pressed (Rect r)
		{
			List<Vector2> points = new List<Vector2> ();
			if (Input.GetMouseButtonDown (0)) {
				points.Add (new Vector2 (Input.mousePosition.x, Input.mousePosition.y));
			}
			foreach (Touch t in Input.touches) {
				if (t.phase == TouchPhase.Began) {
					points.Add (t.position);
				}
			}
			foreach (Vector2 p in points) {
				float x = p.x, y = Screen.height - p.y;
				if (x >= r.x && x < r.x + r.width && y >= r.y && y < r.y + r.height) {
					return true;
				}
			}
			return false;
		}
	}

	public sealed class GUILayoutOption
	{
		internal readonly bool isWidth;
		internal readonly float value;

		internal GUILayoutOption (bool isWidth, float value)
		{
			this.isWidth = isWidth;
			this.value = value;
		}
	}

	/// <summary>Lays out the controls one under the other (or side by side in a horizontal group),
	/// with the given sizes or 100x20.</summary>
	public sealed class GUILayout
	{
		private static float left, top, x, y, rowHeight;
		private static bool horizontal;

		internal static void BeginFrame ()
		{
			left = top = x = y = rowHeight = 0f;
			horizontal = false;
		}

		public static GUILayoutOption Width (float width)
		{
			return new GUILayoutOption (true, width);
		}

		public static GUILayoutOption Height (float height)
		{
			return new GUILayoutOption (false, height);
		}

		public static void BeginArea (Rect screenRect)
		{
			left = x = screenRect.x;
			top = y = screenRect.y;
		}

		public static void EndArea ()
		{
			BeginFrame ();
		}

		public static void BeginHorizontal (params GUILayoutOption[] options)
		{
			horizontal = true;
			rowHeight = 0f;
		}

		public static void EndHorizontal ()
		{
			horizontal = false;
			x = left;
			y += rowHeight;
		}

		public static bool Button (string text, params GUILayoutOption[] options)
		{
			return GUI.Pressed (Next (options));
		}

		public static void Label (string text, params GUILayoutOption[] options)
		{
			Next (options);
		}

		private static Rect Next (GUILayoutOption[] options)
		{
			float w = 100f, h = 20f;
			foreach (GUILayoutOption o in options ?? new GUILayoutOption[0]) {
				if (o.isWidth) {
					w = o.value;
				} else {
					h = o.value;
				}
			}
			Rect r = new Rect (x, y, w, h);
			if (horizontal) {
				x += w;
				rowHeight = System.Math.Max (rowHeight, h);
			} else {
				y += h;
			}
			return r;
		}
	}
}
