// A plain stand-in for the Unity engine: Mathf, float math as Unity does it.
using System;

namespace UnityEngine
{
	public struct Mathf
	{
		public const float PI = 3.14159274f;
		/// <summary>
		/// Deg2Rad and Rad2Deg are internal here, unlike Unity's public constants, so game code
		/// cannot reach them.
		/// </summary>
		internal const float Deg2Rad = PI / 180f;
		internal const float Rad2Deg = 180f / PI;

		public static float Sin (float f)
		{
			return (float)Math.Sin (f);
		}

		public static float Cos (float f)
		{
			return (float)Math.Cos (f);
		}

		public static float Abs (float f)
		{
			return Math.Abs (f);
		}

		public static float Min (float a, float b)
		{
			return a < b ? a : b;
		}

		public static int Min (int a, int b)
		{
			return a < b ? a : b;
		}

		public static float Max (float a, float b)
		{
			return a > b ? a : b;
		}

		public static int Max (int a, int b)
		{
			return a > b ? a : b;
		}

		public static float Floor (float f)
		{
			return (float)Math.Floor (f);
		}

		/// <summary>Rounds halves to even, as Unity (System.Math.Round) does.</summary>
		public static float Round (float f)
		{
			return (float)Math.Round (f);
		}

		public static int CeilToInt (float f)
		{
			return (int)Math.Ceiling (f);
		}

		public static int FloorToInt (float f)
		{
			return (int)Math.Floor (f);
		}

		public static int RoundToInt (float f)
		{
			return (int)Math.Round (f);
		}

		/// <summary>1 for zero and positive values, -1 for negative ones.</summary>
		public static float Sign (float f)
		{
			return f >= 0f ? 1f : -1f;
		}

		public static float Clamp (float value, float min, float max)
		{
			if (value < min) {
				return min;
			}
			if (value > max) {
				return max;
			}
			return value;
		}

		public static float Clamp01 (float value)
		{
			return Clamp (value, 0f, 1f);
		}

		public static float Lerp (float a, float b, float t)
		{
			return a + (b - a) * Clamp01 (t);
		}

		public static bool Approximately (float a, float b)
		{
			return Math.Abs (b - a) < Math.Max (1E-06f * Math.Max (Math.Abs (a), Math.Abs (b)), float.Epsilon * 8f);
		}
	}
}
