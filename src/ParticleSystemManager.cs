/*
 * Plays or stops together the particle systems under this object; Start replaces the serialized
 * array with the child systems it finds.
 */
using UnityEngine;
using System.Collections;

public class ParticleSystemManager : MonoBehaviour {

	public ParticleSystem[] partSystems;

	void Awake() {
		useGUILayout = false;
	}

	public void Play() {
		foreach (ParticleSystem o in partSystems) {
			o.Play();
		}
	}

	public void Stop() {
		foreach (ParticleSystem o in partSystems) {
			o.Clear();
			o.Stop();
			// Rewinding to zero makes the next Play start from the beginning.
			o.time = 0f;
		}
	}

	void Start () {
		partSystems = GetComponentsInChildren<ParticleSystem>();
	}

	IEnumerator StopWhenFinish() {
		yield return null;
	}
}
