// A plain stand-in for the Unity engine: Random, seeded like Unity's and drawn from System.Random.
using System;

namespace UnityEngine
{
	public sealed class Random
	{
		private static System.Random generator = new System.Random ();

		public static int seed {
			set { generator = new System.Random (value); }
		}

		/// <summary>A float between min and max, both included.</summary>
		public static float Range (float min, float max)
		{
			return min + (max - min) * (float)(generator.Next (0, 16777217) / 16777216.0);
		}

		/// <summary>An int from min included to max excluded; min when max is not above it.</summary>
		public static int Range (int min, int max)
		{
			if (max <= min) {
				return min;
			}
			return generator.Next (min, max);
		}

		internal static float value {
			get { return Range (0f, 1f); }
		}

		public static Vector3 insideUnitSphere {
			get {
				while (true) {
					Vector3 v = new Vector3 (Range (-1f, 1f), Range (-1f, 1f), Range (-1f, 1f));
					if (v.sqrMagnitude <= 1f) {
						return v;
					}
				}
			}
		}

		public static Vector2 insideUnitCircle {
			get {
				while (true) {
					Vector2 v = new Vector2 (Range (-1f, 1f), Range (-1f, 1f));
					if (v.sqrMagnitude <= 1f) {
						return v;
					}
				}
			}
		}
	}
}
