/*
 * Tweens the local position from initPosTrans to endPosTrans over time seconds with the chosen
 * easing. Both positions are read once in Start; setting reset, even from the Inspector, restarts
 * the tween from initPos on the next Update.
 */
using UnityEngine;
using Interpolation;

public class Mover : MonoBehaviour {
	public float time;

	public Functions.EaseType easingType;

	public bool reset;

	public Transform initPosTrans;
	public Transform endPosTrans;

	V3Interpolator posInterpolator;

	Vector3 initPos;
	Vector3 endPos;

	void Awake() {
		useGUILayout = false;
	}
	void Start() {
		initPos = initPosTrans.localPosition;
		endPos = endPosTrans.localPosition;

		reset = true;

		posInterpolator = new V3Interpolator();
	}
	void Update() {
		if (reset) {
			reset = false;
			posInterpolator.InitWithTime(ref initPos, ref endPos, time, easingType);
		}
		
		if (posInterpolator.NotEnded) {
			transform.localPosition = posInterpolator.UpdateClampedPerc(Time.deltaTime);
		}
	}

}
