/*
 * Runs a collectable gold drop: it is thrown up with a random sideways push, bounces on the
 * PotionTerrain layer with weaker impulses and spins while enabled. A touch adds its gold through
 * LevelController; if left alone after it settles, it flickers and disappears. It is disabled and
 * moved 50 units down instead of destroyed, and ActiveDrop resets its physics and visuals.
 */
using UnityEngine;
using System.Collections;

public class DropClick : MonoBehaviour {
	public Vector3 currentForce;
	public ParticleSystem particles;

	public float timeToDestroyWhenNotCollected = 3f;
	public float timeToDestroyWhenCollected = 0.35f;

	public Transform modelTransform;

	public float offsetFactor = 2f;

	/// <summary>
	/// Fraction of the wait after which flickering starts, e.g. 1.8 seconds into a 3-second wait.
	/// </summary>
	private readonly float PERC_TO_INIT_FLICK = 0.6f;

	private Vector3 dropForce = new Vector3(0, 8.5f, 0);

	private bool touchedFlag = false;

	private int gold;
	private int hit;

	private SoundController soundController;

	public void SetGold(int gold) {
		hit = 0;
		InitDrop(gold);
	}

	void Awake() {
		useGUILayout = false;

		soundController = GetComponent<SoundController>();
	}

	void Start() {
	}

	void InitDrop(int n) {
		// Integer Random.Range excludes the upper bound, so each sideways component is -1, 0 or 1.
		dropForce.x = Random.Range(-1, 2);
		dropForce.z = Random.Range(-1, 2);
		rigidbody.AddForce(dropForce, ForceMode.Impulse);
		rigidbody.angularVelocity = Vector3.zero;
		StartCoroutine(RotateCoroutine());

		gold = n;

		soundController.Play(1);
	}

	IEnumerator RotateCoroutine() {
		// Spins 100 degrees per second around the vertical axis and clears x and z tilt every
		// frame.
		while (enabled) {
			modelTransform.Rotate(Vector3.up, 100f * Time.deltaTime);

			//make rotation stable
			Vector3 rotation = modelTransform.rotation.eulerAngles;
			rotation.x = 0f;
			rotation.z = 0f;
			modelTransform.rotation = Quaternion.Euler(rotation);

			yield return null;
		}
	}

	public void ActiveDrop() {
		rigidbody.isKinematic = false;
		rigidbody.velocity = Vector3.zero;
		modelTransform.gameObject.SetActive(true);
		touchedFlag = false;
		particles.Clear();
		particles.Play();
		modelTransform.renderer.enabled = true;
	}

	private void SetDrop(float perc) {
		// Scales the whole base impulse, including the random sideways part set in InitDrop.
		currentForce = dropForce * perc;
		rigidbody.AddForce(currentForce, ForceMode.Impulse);
	}

	public void touched() {
		CollectAction();
	}

	private void CollectAction() {
		// The flag keeps gold from being added twice and stops a running flicker coroutine.
		if (!touchedFlag) {
			LevelController.GetInstance().AddMoney(gold);
			soundController.Play(0);
			modelTransform.gameObject.SetActive(false);
			touchedFlag = true;
			StartCoroutine(WaitToDestroy(timeToDestroyWhenCollected));
		}
	}

	private IEnumerator Recollected(float time) {
		yield return new WaitForSeconds(time);
		CollectAction();
	}

	private IEnumerator WaitToDestroyWithFlicker(float maxTime) {
		float initTime = Time.timeSinceLevelLoad;
		float currentTime = 0f;
		float timePerc = 0f;
		bool activateRender = true;

		// Once flickering starts, each toggle waits 0.2 seconds plus a frame.
		while (currentTime < maxTime) {
			if (touchedFlag == true) {
				yield break;
			}

			currentTime = Time.timeSinceLevelLoad - initTime;
			timePerc = currentTime / maxTime;

			if (PERC_TO_INIT_FLICK < timePerc) {
				activateRender = !activateRender;
				modelTransform.renderer.enabled = activateRender;

				yield return new WaitForSeconds(0.2f);
			}
			yield return null;
		}
		if (touchedFlag == true) {
			yield break;
		}
		if (particles.isPlaying == true) {
			particles.Stop();
		}
		gameObject.SetActive(false);
		transform.Translate(0f, -50f, 0f);
	}

	private IEnumerator WaitToDestroy(float time) {
		yield return new WaitForSeconds(time);
		gameObject.SetActive(false);
		transform.Translate(0f, -50f, 0f);
	}

	void OnTriggerEnter(Collider other) {
		if (other.gameObject.layer == LayerMask.NameToLayer("PotionTerrain")) {
			// Only falling contacts count: the first bounces at 0.65 of the impulse and the second
			// at 0.35. The third freezes the drop and starts the timed removal.
			if (rigidbody.velocity.y < 0f) {
				hit++;
				rigidbody.velocity = Vector3.zero;
				if (hit == 1) {
					SetDrop(0.65f);
				} else {
					rigidbody.velocity = Vector3.zero;
					if (hit == 2) {
						SetDrop(0.35f);
					} else {
						rigidbody.velocity = Vector3.zero;
						rigidbody.isKinematic = true;
						StartCoroutine(WaitToDestroyWithFlicker(timeToDestroyWhenNotCollected));
					}
				}
			}
		}
	}
}
