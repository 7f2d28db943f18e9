/*
 * Eases the object each frame toward a fixed point two units below Character's MainCamera, and
 * reports a lost level on any trigger contact.
 */
using UnityEngine;

public class FinalShoot: MonoBehaviour {

	

	public float speed = 5;
	private Vector3 finalPos;
	private Transform thisTransform;

	void Awake() {
		useGUILayout = false;
	}

	void Start () {
		finalPos = GameObject.Find ("Character").transform.FindChild ("MainCamera").position;
		thisTransform = transform;
		finalPos.y -= 2;
	}

	
	void Update () {
		// Each frame covers deltaTime*speed of the remaining gap (0.02 × 5 = 10%), so motion slows
		// near the target and never quite arrives.
		thisTransform.position = Vector3.Lerp (thisTransform.position, finalPos, Time.deltaTime * speed);
	}

	void OnTriggerEnter(Collider collider) {
		LevelController.GetInstance ().LosedLevel ();
	}

}
