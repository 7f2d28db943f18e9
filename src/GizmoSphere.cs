/*
 * Draws a wire sphere of the set radius and color at the object's position in the Scene view.
 */
using UnityEngine;

public class GizmoSphere : MonoBehaviour {
	public float radius = 0.3f;
	public Color color = Color.white;

	// Use this for initialization
	void Awake () {
		useGUILayout = false;
	}

	void OnDrawGizmos() {
		Gizmos.color = color;
		Gizmos.DrawWireSphere(transform.position, radius);
	}
}
