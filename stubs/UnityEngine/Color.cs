// A plain stand-in for the Unity engine: Color, four floats from 0 to 1.
using System;

namespace UnityEngine
{
	public struct Color
	{
		public float r;
		public float g;
		public float b;
		public float a;

		public Color (float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public Color (float r, float g, float b) : this (r, g, b, 1f)
		{
		}

		public static Color red { get { return new Color (1f, 0f, 0f, 1f); } }
		public static Color blue { get { return new Color (0f, 0f, 1f, 1f); } }
		public static Color white { get { return new Color (1f, 1f, 1f, 1f); } }
		public static Color black { get { return new Color (0f, 0f, 0f, 1f); } }
		public static Color yellow { get { return new Color (1f, 0.921568632f, 0.0156862754f, 1f); } }
		public static Color cyan { get { return new Color (0f, 1f, 1f, 1f); } }
		public static Color magenta { get { return new Color (1f, 0f, 1f, 1f); } }

		/// <summary>r, g, b, a by index 0 to 3.</summary>
		public float this [int index] {
			get {
				// Read only in this stub, whereas Unity's Color indexer can also be set by index.
				switch (index) {
				case 0: return r;
				case 1: return g;
				case 2: return b;
				case 3: return a;
				default: throw new IndexOutOfRangeException ("Invalid Color index!");
				}
			}
		}

		public static Color operator * (Color c, float d)
		{
			return new Color (c.r * d, c.g * d, c.b * d, c.a * d);
		}

		public static Color operator * (float d, Color c)
		{
			return c * d;
		}

		public override string ToString ()
		{
			return string.Format ("RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
		}
	}
}
