/*
 * Destroys the GameObject it sits on once timeToAutodestroy seconds of scaled game time have
 * passed after Start.
 */
using UnityEngine;
using System.Collections;

public class DestroyMe : MonoBehaviour {

	public float timeToAutodestroy = 2f;
	// Use this for initialization
	void Awake () {
		useGUILayout = false;
	}

	void Start () {
		StartCoroutine(DestroyThis());
	}

	IEnumerator DestroyThis() {
		yield return new WaitForSeconds(timeToAutodestroy);
		Destroy (gameObject);
	}
}
