/*
 * Lets this object's collider skip physics contacts with another object's collider on request.
 */
using UnityEngine;

public class CollisionDetector : MonoBehaviour {
	// Use this for initialization
	private void Awake () {
		this.useGUILayout = false;
	}	

	private void Start () {
	
	}

    public void ignore(GameObject o)
    {
        Physics.IgnoreCollision(collider, o.collider);
    }
}
