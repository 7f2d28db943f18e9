/*
 * Destroys this game object once its audio source has started and then finished a non-looping
 * playback.
 */
using UnityEngine;

public class AutoDestroySoundObject : MonoBehaviour {

	private bool startPlaying = false;
	
	private void Awake() {
		useGUILayout = false;
	}

	private void Update() {
		if (startPlaying) {
			if (!audio.isPlaying && !audio.loop) {
				Destroy(gameObject);
			}
		} else {
			startPlaying = audio != null && audio.isPlaying;
		}
	}
}
