/*
 * Slides moveableObject between initPoint and endPoint, with perc as progress and currentSpeed as
 * signed progress per second. StartPath picks the easing and the starting end, SetDirection sets
 * or reverses speed, and Update advances perc until it leaves the range, then stops and notifies
 * listeners. The listener list is static, so every PathMover notifies the same set.
 */
using UnityEngine;
using System.Collections.Generic;
using Interpolation;

public class PathMover : MonoBehaviour {
	public float maxSpeed = 0.5f;
	public float gizmoRadius = 0.25f;
	public Transform moveableObject;
	public Interpolation.Functions.EaseType easingType;

	private float perc;
	private float currentSpeed;
	private Vector3 origin;
	private Vector3 initPoint;
	private Vector3 endPoint;

	private bool endPath;

	private Functions.EaseFunction EasingFunc;

	void Awake() {
		useGUILayout = false;
	}


	static List<IPathListener> pathListeners = new List<IPathListener>();
	public static void AddListener(IPathListener listener){ pathListeners.Add(listener); }
	public static void RemoveListener(IPathListener listener){ pathListeners.Remove(listener); }

	public void SetInitPos(Vector3 init) { initPoint = init; moveableObject.position = init; }
	public void SetPathPoints(Vector3 init, Vector3 end){ initPoint = init; endPoint = end; }
	public void SetDestination(Vector3 end){ initPoint = moveableObject.position; endPoint = end; }
	/// <summary>
	/// True only at or past either end of the path, so also true before any movement.
	/// </summary>
	public bool IsPathEnded{ get { return perc <= 0f || 1f <= perc || Mathf.Approximately(0f, perc) || Mathf.Approximately(1f, perc); } }
	public bool IsInOrigin{ get { return Mathf.Approximately(0f, Vector3.Distance(origin, moveableObject.position)); } }





	public void StartPath() {
		EasingFunc = Functions.GetEaseFunction(easingType);

		// Negative speed starts from the end point (perc 1), positive from the start (perc 0);
		// zero speed leaves perc unchanged.
		if (LeftDirCond(currentSpeed)) { perc = 1f; }
		else if (RightDirCond(currentSpeed)) { perc = 0f; }

		endPath = false;
		origin = moveableObject.position;

		EmitInitPath();
	}
	
	public void SetDirection(float direction) {
		// Direction -1 with maxSpeed 0.5 gives -0.5, so a full traversal takes 2 seconds; clamping
		// pulls an overshot perc back to its bound first.
		currentSpeed = direction * maxSpeed;
		perc = Mathf.Clamp01(perc);
		endPath = false;
	}

	void Update() {
		if (endPath) { return; }

		if (LerpCondition()) {
			perc += Time.deltaTime * currentSpeed;
			moveableObject.position = Vector3.Lerp(initPoint, endPoint, EasingFunc(perc));
		}
		else {
			// End events fire only when perc is strictly past a bound; landing exactly on 0 or 1
			// stops without one.
			if (1 < perc) { EmitEndRightPathReached(); }
			else if (perc < 0) { EmitEndLeftPathReached(); }
			endPath = true;
			currentSpeed = 0f;
		}
	}



	bool LerpCondition() {
		if (LeftDirCond(currentSpeed)) { return 0f < perc; }
		else if (RightDirCond(currentSpeed)) { return perc < 1f; }
		return false;
	}

	bool LeftDirCond(float speed) { return speed < 0f; }
	bool RightDirCond(float speed) { return 0f < speed; }

	static void EmitInitPath() { foreach(IPathListener l in pathListeners) { l.InitPath(); } }
	static void EmitEndLeftPathReached() { foreach(IPathListener l in pathListeners) { l.EndLeftPathReached(); } }
	static void EmitEndRightPathReached() { foreach(IPathListener l in pathListeners) { l.EndRightPathReached(); } }
}
