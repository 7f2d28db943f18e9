/*
 * Moves the object along a straight line of fixed length distance, from a start point toward a
 * target, raising InitMoveAction and EndMoveAction around the move. Each Init overload computes
 * the path in PrepareMove, which stops any running move, then starts a coroutine that drives a
 * V3Interpolator at moveSpeed and writes its value to transform.position each frame.
 */
using UnityEngine;
using System.Collections;
using Interpolation;

public class LinearMove : MonoBehaviour {
	public event System.Action InitMoveAction = () => {};
	public event System.Action EndMoveAction = () => {} ;

	public float moveSpeed = 1.5f;
	public float distance = 50f;
	public Functions.EaseType easeType;
	
	private Vector3 currentPos = Vector3.zero;
	private Vector3 initPos = Vector3.zero;
	private Vector3 endPos = Vector3.zero;
	private Vector3 direction = Vector3.zero;
	
	private V3Interpolator moveInterpolator;

	/// <summary>
	/// With no arguments the path starts at the world origin and heads toward the current position;
	/// an object at (3,4,0) with distance 50 moves from (0,0,0) to (30,40,0).
	/// </summary>
	public void Init(){
		PrepareMove();
		StartCoroutine(MoveProcessCoroutine());
	}
	public void Init(Transform target){
		PrepareMove(transform, target);
		StartCoroutine(MoveProcessCoroutine());
	}
	public void Init(Transform origin, Transform target){
		PrepareMove(origin, target);
		StartCoroutine(MoveProcessCoroutine());
	}
	public void Init(Vector3 endPosition) {
		PrepareMove(transform.position, endPosition);
		StartCoroutine(MoveProcessCoroutine());
	}
	public void Init(Vector3 initPosition, Vector3 endPosition) {
		PrepareMove(initPosition, endPosition);
		StartCoroutine(MoveProcessCoroutine());
	}

	public void Stop(){
		moveInterpolator.Perc = 1f;
		initPos = endPos;
	}
	void Awake() {
		useGUILayout = false;
		moveInterpolator = new V3Interpolator();
		SetEaseFuncs(easeType);
	}
	void SetEaseFuncs(Functions.EaseType type) {
        moveInterpolator.SetEaseFunction(type);
	}
	void PrepareMove() {
		PrepareMove(Vector3.zero, transform.position);
	}
	void PrepareMove(Transform origin, Transform target) {
		PrepareMove(origin.position, target.position);
	}
	void PrepareMove(Vector3 initPosition, Vector3 endPosition) {
		StopAllCoroutines();
		initPos = initPosition;
		direction = (endPosition - initPos).normalized;
		// The target only fixes the direction: the end is always distance units from the start,
		// and a target equal to the start gives a zero direction, so endPos equals initPos.
		endPos = initPos + direction * distance;
	}
	IEnumerator MoveProcessCoroutine() {
		// Init is given LINEAR and easeType is applied right after, so the move uses the
		// configured easing.
		moveInterpolator.Init(ref initPos, ref endPos, moveSpeed, Functions.EaseType.LINEAR);
		SetEaseFuncs(easeType);
		
		InitMoveAction();
		
		while (moveInterpolator.NotEnded) {
			currentPos = moveInterpolator.UpdateClampedPerc(Time.deltaTime);
			
			transform.position = currentPos;
			yield return null;
		}
		
		EndMoveAction();
	}

	#region Debug
	void OnDrawGizmos() {
		float initPerc = 0f;
		float endPerc = 1f;
		float step = 0.1f;
		
		Gizmos.color = Color.blue;
		Vector3 currentPosition = initPos;
		Vector3 nextPosition = initPos;
		for(float t = initPerc; t < (endPerc + step); t += step)
		{
			nextPosition = Vector3.Lerp(initPos, endPos, Mathf.Clamp01(t));
			Gizmos.DrawLine(currentPosition, nextPosition);
			currentPosition = nextPosition;
		}
	}
	#endregion
}
