/*
 * Maps a progress value, nominally 0 to 1, to an eased progress value through a set of static
 * curves. GetEaseFunction turns an EaseType into the matching curve as an EaseFunction delegate,
 * so callers can store and swap curves. The polynomial curves send 0 to 0 and 1 to 1, and the
 * in-out variants join two halves that meet at 0.5. No curve clamps its input, so inputs outside 0
 * to 1 are extrapolated.
 */
using UnityEngine;

namespace Interpolation
{
	public class Functions
	{
		/// <summary>
		/// Takes progress and returns eased progress; every curve below fits this signature so
		/// GetEaseFunction can return any of them.
		/// </summary>
		public delegate float EaseFunction(float perc);
		
		public enum EaseType
		{
			LINEAR,
			EASE_IN_QUAD,
			EASE_OUT_QUAD,
			EASE_INOUT_QUAD,
			EASE_IN_CUBIC,
			EASE_OUT_CUBIC,
			EASE_INOUT_CUBIC,
			EASE_IN_QUART,
			EASE_OUT_QUART,
			EASE_INOUT_QUART,
			EASE_IN_QUINT,
			EASE_OUT_QUINT,
			EASE_INOUT_QUINT,
			EASE_IN_SINE,
			EASE_OUT_SINE,
			EASE_INOUT_SINE,
			EASE_IN_ELASTIC_SMALL,
			EASE_OUT_ELASTIC_SMALL,
			EASE_IN_ELASTIC_BIG,
			EASE_OUT_ELASTIC_BIG
		};
		
		/// <summary>
		/// Values not named in EaseType, such as a cast out-of-range integer, fall to the default
		/// and get Linear instead of an error.
		/// </summary>
		public static EaseFunction GetEaseFunction(EaseType type)
		{
			switch(type)
			{
				case EaseType.LINEAR: return Linear;
				case EaseType.EASE_IN_QUAD: return EaseInQuad;
				case EaseType.EASE_OUT_QUAD: return EaseOutQuad;
				case EaseType.EASE_INOUT_QUAD: return EaseInOutQuad;
				case EaseType.EASE_IN_CUBIC: return EaseInCubic;
				case EaseType.EASE_OUT_CUBIC: return EaseOutCubic;
				case EaseType.EASE_INOUT_CUBIC: return EaseInOutCubic;
				case EaseType.EASE_IN_QUART: return EaseInQuart;
				case EaseType.EASE_OUT_QUART: return EaseOutQuart;
				case EaseType.EASE_INOUT_QUART: return EaseInOutQuart;
				case EaseType.EASE_IN_QUINT: return EaseInQuint;
				case EaseType.EASE_OUT_QUINT: return EaseOutQuint;
				case EaseType.EASE_INOUT_QUINT: return EaseInOutQuint;
				case EaseType.EASE_IN_SINE: return EaseInSine;
				case EaseType.EASE_OUT_SINE: return EaseOutSine;
				case EaseType.EASE_INOUT_SINE: return EaseInOutSine;
				case EaseType.EASE_IN_ELASTIC_SMALL: return EaseInElasticSmall;
				case EaseType.EASE_OUT_ELASTIC_SMALL: return EaseOutElasticSmall;
				case EaseType.EASE_IN_ELASTIC_BIG: return EaseInElasticBig;
				case EaseType.EASE_OUT_ELASTIC_BIG: return EaseOutElasticBig;
				default: return Linear;
			}
		}
		
		#region Linear Functions
		
		public static float Linear(float perc)
		{
			return perc;
		}
		
		public static float EaseInQuad(float perc)
		{
			return perc * perc;
		}


		public static float EaseOutQuad(float perc)
		{
			// Expands to 2p minus p squared, so progress starts fast and slows toward 1; for
			// example 0.5 gives 0.75.
			return -(perc * (perc - 2));
		}


		public static float EaseInOutQuad(float perc)
		{
			// Below 0.5 the curve is 2p squared; at and above 0.5, p is shifted by -1 so the
			// second half mirrors the first, and both halves give 0.5 at 0.5.
			if(perc < 0.5f)
			{
				return 2 * perc * perc;
			}
			else
			{
				perc -= 1;
				return -2 * perc * perc + 1;
			}
		}


		public static float EaseInCubic(float perc)
		{
			return perc * perc * perc;
		}

		public static float EaseOutCubic(float perc)
		{
			// Shifting p by -1 moves the cubic so that 0 maps to 0 and 1 maps to 1.
			perc--;
			return perc * perc * perc + 1;
		}
		
		
		public static float EaseInOutCubic(float perc)
		{
			// This is the same split as the quadratic version with a factor of 4; at 0.5 the
			// second branch gives 4 times -0.125 plus 1, which is 0.5.
			if(perc < 0.5f)
			{
				return 4 * perc * perc * perc;
			}
			else
			{
				perc--;
				return 4 * perc * perc * perc + 1;
			}
		}
		
		
		public static float EaseInQuart(float perc)
		{
			return perc * perc * perc * perc;
		}
		
		
		public static float EaseOutQuart(float perc)
		{
			perc--;
			return -(perc * perc * perc * perc - 1);
		}
		

		
		public static float EaseInOutQuart(float perc)
		{
			if(perc < 0.5f)
			{
				return 8 * perc * perc * perc * perc;
			}
			else
			{
				perc--;
				return -(8 * perc * perc * perc * perc - 1);
			}
		}


		
		public static float EaseInQuint(float perc)
		{
			return perc * perc * perc * perc * perc;
		}
		

		
		public static float EaseOutQuint(float perc)
		{
			perc--;
			return perc * perc * perc * perc * perc + 1;
		}



		public static float EaseInOutQuint(float perc)
		{
			if(perc < 0.5f)
			{
				return 16 * perc * perc * perc * perc * perc;
			}
			else
			{
				perc--;
				return 16 * perc * perc * perc * perc * perc + 1;
			}
		}



		
		public static float EaseInSine(float perc)
		{
				return -Mathf.Cos(perc * Utils.PI_OVER_TWO) + 1;
		}
		
		
		
		public static float EaseOutSine(float perc)
		{
			return Mathf.Sin(perc * Utils.PI_OVER_TWO);
		}
		
		
		
		public static float EaseInOutSine(float perc)
		{
				// Unlike the polynomial in-out variants, this is one expression over the whole
				// range with no split at 0.5.
				return -.5f * (Mathf.Cos(perc * Utils.PI) - 1);
		}
		
		
		/// <summary>
		/// The coefficients sum to 1 and there is no constant term, so 0 maps to 0 and 1 maps to 1;
		/// in between the curve dips below 0, for example 0.2 gives about -0.028.
		/// </summary>
		public static float EaseInElasticSmall(float perc)
		{
			float perc2 = perc * perc;
			float perc3 = perc2 * perc;
			return 33*perc2*perc3 - 59*perc2*perc2 + 32*perc3 - 5*perc2;
		}
		
		
		
		/// <summary>
		/// The coefficients also sum to 1; near the end the curve passes above 1, for example 0.8
		/// gives about 1.028.
		/// </summary>
		public static float EaseOutElasticSmall(float perc)
		{
			float perc2 = perc * perc; 
			float perc3 = perc2 * perc; 
			return 33 * perc2 * perc3 - 106 * perc2 * perc2 + 126 * perc3 - 67 * perc2 + 15 * perc;
		}
		
		
		/// <summary>
		/// Larger coefficients give a deeper dip than the small version: 0.2 gives about -0.070.
		/// </summary>
		public static float EaseInElasticBig(float perc)
		{
			float perc2 = perc * perc; 
			float perc3 = perc2 * perc; 
			return 56 * perc2 * perc3 - 105 * perc2 * perc2 + 60 * perc3 - 10 * perc2;
		}
		
		/// <summary>
		/// This mirrors the in version's dip as an overshoot: 0.8 gives about 1.070.
		/// </summary>
		public static float EaseOutElasticBig(float perc)
		{
			float perc2 = perc * perc; 
			float perc3 = perc2 * perc; 
			return 56 * perc2 * perc3 - 175 * perc2 * perc2 + 200 * perc3 - 100 * perc2 + 20 * perc;
		}
		#endregion
	}
}
