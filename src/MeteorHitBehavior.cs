/*
 * Turns a meteor hit into a camera shake and hides the meteor. Start subscribes to the
 * BulletColliderManager's HitEvent and caches the CameraFX that Utils.FindCamera returns for
 * MainCamera.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(BulletColliderManager))]
public class MeteorHitBehavior : MonoBehaviour {
	private BulletColliderManager meteorColliderManager;
	private CameraFX camFX;

	void Awake() {
		useGUILayout = false;
	}

	void Start () {
		meteorColliderManager = GetComponent <BulletColliderManager>();
		meteorColliderManager.HitEvent += LaunchHitBehavior;
		camFX = Utils.FindCamera("MainCamera").GetComponent<CameraFX>();
	}

	void LaunchHitBehavior () {
		// Unity cannot start a coroutine on an inactive object, so a hit after the meteor is
		// hidden is ignored.
		if (gameObject.activeSelf) {
			StartCoroutine( HitBehavior());
		}
	}

	IEnumerator HitBehavior() {
		camFX.ShakeCamera ();
		gameObject.SetActive (false);
		yield return null;
	}
}
