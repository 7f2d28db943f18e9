/*
 * Throws the object along an arc: a V3Interpolator carries it from initPos to endPos, and a
 * vertical offset from constant-acceleration motion is added on top. speedHeight is split by
 * throwAngle into speeds, and fulltime is -2·speedY/gravity, the nonzero root of speedY·t +
 * gravity·t²/2. Init overloads stop any running move, prepare the shot, then start the coroutine.
 */
using UnityEngine;
using System.Collections;
using Interpolation;

public class ParabolicMove : MonoBehaviour {
	public event System.Action InitMoveAction = () => {};
	public event System.Action EndMoveAction = () => {} ;

	public float throwAngle = 45f;
	public float speedHeight = 9.8f;
	public float moveSpeed = 1.5f;
	public Functions.EaseType easeType;
	public bool lookAtDirection;
	
	private Vector3 currentPos = Vector3.zero;
	private Vector3 initPos = Vector3.zero;
	private Vector3 endPos = Vector3.zero;
	
	private float currentPerc;

	private float speedY;
	private float speedX;
	private float fulltime;
	
	private V3Interpolator moveInterpolator;
	private Functions.EaseFunction easingFunc;

	//These methods prepare and start an xy parabolic move of the object with the throwAngles and speedHeight params.
	public void Init(){
		StopAllCoroutines();
		PrepareParabolicShot();
		StartCoroutine(ParabolicMoveProcess());
	}
	public void Init(Transform target){
		StopAllCoroutines();
		PrepareParabolicShot(target);
		StartCoroutine(ParabolicMoveProcess());
	}
	public void Init(Vector3 endPosition) {
		StopAllCoroutines();
		PrepareParabolicShot(endPosition);
		StartCoroutine(ParabolicMoveProcess());
	}

	void Awake() {
		useGUILayout = false;

		moveInterpolator = new V3Interpolator();
		SetEaseFuncs(easeType);
	}
	void SetEaseFuncs(Functions.EaseType type) {
        moveInterpolator.SetEaseFunction(type);
		easingFunc = Functions.GetEaseFunction(type);
	}

	void PrepareParabolicShot() {
		currentPerc = 0f;
		
		speedX = speedHeight * Utils.Cos(throwAngle);
		speedY = speedHeight * Utils.Sin(throwAngle);
		fulltime = (-2f * speedY) * Utils.oneOverGravity;

		initPos = transform.position;
		// The end point is one throw range from initPos.
		endPos = initPos + new Vector3(speedX * fulltime, Interpolation.MotionEq.ConstantLinearAccel(speedY, Utils.gravity, fulltime), 0f);
	}

	void PrepareParabolicShot(Transform target) {
		currentPerc = 0f;
		
		speedY = speedHeight * Utils.Sin(throwAngle);
		fulltime = (-2f * speedY) * Utils.oneOverGravity;
		
		initPos = transform.position;
		// With a target, the straight part ends exactly at the target and the arc height comes
		// from speedY alone, whatever the distance.
		endPos = target.position;
	}
	void PrepareParabolicShot(Vector3 endPosition) {
		currentPerc = 0f;
		
		speedY = speedHeight * Utils.Sin(throwAngle);
		fulltime = (-2f * speedY) * Utils.oneOverGravity;
		
		initPos = transform.position;
		endPos = endPosition;
	}

	IEnumerator ParabolicMoveProcess() {
		float currentTime = 0f;
		
		// Init is given LINEAR and easeType is applied right after, so both the interpolator and
		// easingFunc use easeType.
		moveInterpolator.Init(ref initPos, ref endPos, moveSpeed, Functions.EaseType.LINEAR);
		SetEaseFuncs(easeType);

		InitMoveAction();
		
		while (moveInterpolator.NotEnded) {
			// currentPerc advances separately at the same moveSpeed rate and is clamped to 1;
			// eased, it picks the time along the vertical arc, so rise and fall follow the same
			// easing as the horizontal travel.
			currentPerc = Mathf.Clamp01(currentPerc + moveSpeed * Time.deltaTime);
			
			currentPos = moveInterpolator.UpdateClampedPerc(Time.deltaTime);
			currentTime = fulltime * easingFunc(currentPerc);
			currentPos.y += Interpolation.MotionEq.ConstantLinearAccel(speedY, Utils.gravity, currentTime);
			
			if (lookAtDirection) {
				// LookAt takes a world point, so it gets the next position on the arc.
				transform.LookAt(currentPos);
			}

			transform.position = currentPos;
			
			yield return null;
		}
		
		EndMoveAction();
	}
	void GizmoPrepareParabolicShot() {
		speedX = speedHeight * Utils.Cos(throwAngle);
		speedY = speedHeight * Utils.Sin(throwAngle);
		fulltime = (-2f * speedY) * Utils.oneOverGravity;
	}
	

	#region Debug
	void OnDrawGizmos() {
		// Speeds are recomputed from current Inspector values, but initPos and endPos come from
		// the last prepared shot, and the arc is sampled with linear timing in 0.1 steps of t.
		GizmoPrepareParabolicShot();

		float initPerc = 0f;
		float endPerc = 1f;
		float step = 0.1f;
		
		Gizmos.color = Color.blue;
		Vector3 currentPosition = initPos;
		Vector3 nextPosition = initPos;
		for(float t = initPerc; t < (endPerc + step); t += step)
		{
			float currTime = fulltime * t;
			nextPosition = Vector3.Lerp(initPos, endPos, Mathf.Clamp01(t));
			nextPosition.y += Interpolation.MotionEq.ConstantLinearAccel(speedY, Utils.gravity, currTime);
			Gizmos.DrawLine(currentPosition, nextPosition);
			currentPosition = nextPosition;
		}
	}
	#endregion
}
