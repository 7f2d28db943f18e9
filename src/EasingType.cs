/// <summary>
/// Names the easing curves: an instant step, linear, sine, and polynomial powers two through five.
/// </summary>
public enum EasingType {
	Step,
	Linear,
	Sine,
	Quadratic,
	Cubic,
	Quartic,
	Quintic
}
