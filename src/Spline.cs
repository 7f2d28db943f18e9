using UnityEngine;

/// <summary>
/// Moves a walker along a path of points (the enemies' two-point rail segments). step is the
/// normalised progress along the path: 0 at the first point, 1 at the last.
/// </summary>
public static class Spline
{
	/// <summary>
	/// Advances step by speed (world units per second) over this tick's time, and returns the
	/// position at the eased step. With orientToPath the rotation looks along the way walked.
	/// Without pingpong the walker stops at the last point; with it, step runs on to 2 and the
	/// walker comes back to the first point, then starts again. resolution is the number of
	/// samples for curved paths; the rails are straight, so it is not needed.
	/// </summary>
	public static Vector3 MoveOnPath(GameObject[] path, Vector3 currentPosition, ref float step, ref Quaternion rotation, float speed, int resolution, EasingType easing, bool orientToPath = true, bool pingpong = false)
	{
		if (path == null || path.Length == 0) {
			return currentPosition;
		}
		float length = PathLength(path);
		if (path.Length == 1 || length <= 0f) {
			return path[0].transform.position;
		}

		step += speed * Time.deltaTime / length;
		if (pingpong) {
			step = step % 2f;
			if (step < 0f) {
				step += 2f;
			}
		} else {
			step = Mathf.Clamp01(step);
		}

		// Going back on the second half of a ping-pong.
		bool back = step > 1f;
		float t = back ? 2f - step : step;
		Vector3 position = PointAt(path, length, Ease(easing, t));

		if (orientToPath) {
			float ahead = Mathf.Clamp01(back ? t - 0.01f : t + 0.01f);
			Vector3 direction = PointAt(path, length, Ease(easing, ahead)) - position;
			if (direction.magnitude < 0.0001f) {
				direction = back ? path[0].transform.position - path[path.Length - 1].transform.position
				                 : path[path.Length - 1].transform.position - path[0].transform.position;
			}
			if (direction.magnitude > 0.0001f) {
				rotation = Quaternion.LookRotation(direction, Vector3.up);
			}
		}
		return position;
	}

	private static float PathLength(GameObject[] path)
	{
		float length = 0f;
		for (int i = 1; i < path.Length; i++) {
			length += Vector3.Distance(path[i - 1].transform.position, path[i].transform.position);
		}
		return length;
	}

	// The point at fraction t of the path's length.
	private static Vector3 PointAt(GameObject[] path, float length, float t)
	{
		float left = Mathf.Clamp01(t) * length;
		for (int i = 1; i < path.Length; i++) {
			Vector3 a = path[i - 1].transform.position;
			Vector3 b = path[i].transform.position;
			float d = Vector3.Distance(a, b);
			if (left <= d || i == path.Length - 1) {
				return d > 0f ? Vector3.Lerp(a, b, left / d) : b;
			}
			left -= d;
		}
		return path[path.Length - 1].transform.position;
	}

	/// <summary>
	/// Eases in and out: Step jumps half way, Linear keeps t, Sine and the powers two to five
	/// start and end slowly.
	/// </summary>
	public static float Ease(EasingType easing, float t)
	{
		switch (easing) {
		case EasingType.Step:
			return t < 0.5f ? 0f : 1f;
		case EasingType.Linear:
			return t;
		case EasingType.Sine:
			return 0.5f - 0.5f * Mathf.Cos(t * Mathf.PI);
		case EasingType.Quadratic:
			return EaseInOutPower(t, 2);
		case EasingType.Cubic:
			return EaseInOutPower(t, 3);
		case EasingType.Quartic:
			return EaseInOutPower(t, 4);
		case EasingType.Quintic:
			return EaseInOutPower(t, 5);
		}
		return t;
	}

	private static float EaseInOutPower(float t, int power)
	{
		float x = t < 0.5f ? 2f * t : 2f * (1f - t);
		float p = 1f;
		for (int i = 0; i < power; i++) {
			p *= x;
		}
		return t < 0.5f ? 0.5f * p : 1f - 0.5f * p;
	}
}
