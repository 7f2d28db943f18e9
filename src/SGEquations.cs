/*
 * Easing equations for the SG animations, in the (t, begin, change, duration) form: the value
 * goes from begin at t = 0 to begin + change at t = duration, along the curve the Ease names.
 * From t = duration on the result is exactly begin + change, so loops that wait for the end
 * value (SGScroll's glide) stop on time.
 */
using UnityEngine;
using Interpolation;

public static class SGEquations {

	public enum Ease {
		Linear,
		EaseInOutCubic,
		EaseInOutQuart,
		EaseInOutQuint,
		EaseOutExpo
	}

	public static float ChangeFloat(float t, float begin, float change, float duration, Ease ease) {
		if (t >= duration) {
			return begin + change;
		}
		return begin + change * Evaluate(t / duration, ease);
	}

	public static Vector2 ChangeVector(float t, Vector2 begin, Vector2 change, float duration, Ease ease) {
		return new Vector2(ChangeFloat(t, begin.x, change.x, duration, ease), ChangeFloat(t, begin.y, change.y, duration, ease));
	}

	/// <summary>
	/// The eased fraction, 0 at perc 0, for a progress below 1.
	/// </summary>
	private static float Evaluate(float perc, Ease ease) {
		switch (ease) {
			case Ease.EaseInOutCubic: return Functions.EaseInOutCubic(perc);
			case Ease.EaseInOutQuart: return Functions.EaseInOutQuart(perc);
			case Ease.EaseInOutQuint: return Functions.EaseInOutQuint(perc);
			// Starts fast and halves the distance left every tenth of the span.
			case Ease.EaseOutExpo: return 1f - (float)System.Math.Pow(2, -10 * perc);
			default: return perc;
		}
	}
}
