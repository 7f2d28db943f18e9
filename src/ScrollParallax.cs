/*
 * Moves this layer opposite to the target's local movement each frame, by the distance moved times
 * scrollVelocity times deltaTime; a 2-unit move with scrollVelocity 1 at deltaTime 0.02 shifts it
 * 0.04.
 */
using UnityEngine;

public class ScrollParallax : MonoBehaviour {
	public Transform target;
	public float scrollVelocity;
	
	Vector3 mv_LastPosition;
	Vector3 mv_LayerDirection;
	
	void Awake() {
		useGUILayout = false;
	}
	
	void Start () {
		mv_LastPosition = target.localPosition;
	}
	
	void Update () {
		Vector3 direction = target.localPosition - mv_LastPosition;
		float magnitude = direction.magnitude;
		if (magnitude > 0) {
			Vector3 directionNormalized = direction.normalized;
			mv_LayerDirection = directionNormalized * -1;
			
			transform.localPosition += mv_LayerDirection * magnitude * scrollVelocity * Time.deltaTime;
		}
		mv_LastPosition = target.localPosition;
	}
}
