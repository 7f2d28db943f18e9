/*
 * Lowers health when an arrow-tagged trigger enters and shows the child model of "Model" that
 * matches the remaining health fraction. Start must run first, because it records the position,
 * the maximum health and a fraction-to-model table. Surviving hits swap models, play a sound and
 * shake the object through Update. A lethal hit ejects the broken pieces and destroys the object
 * after 0.2 seconds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Cover : MonoBehaviour {
	
	private Hashtable models = new Hashtable();
	private GameObject modelActive;
	
	public int health;
	private int healthMax;
	public float timeShake = 0.3f;
	public float amplitudeShake = 0.075f;
	
	private bool shaking;
	private bool dead;
	private Vector3 initPos;
	
	private ParticleSystem smoke;
	private GameObject elementBroken;

	private SoundController soundController;

	private void Awake() {
		useGUILayout = false;
	}

	void Start () {
		soundController = GetComponent<SoundController>();

		smoke = transform.FindChild("Polvo").GetComponent<ParticleSystem>();
		elementBroken = transform.FindChild("TrozosCobertura").gameObject;
		
		initPos = transform.position;
		
		// Child i of n gets key (n - i) / n, so with three children the keys are 1, 0.667 and
		// 0.333, and only the first child starts shown.
		int cont = 0;
		foreach (Transform child in transform.Find("Model")) {
			float aux = transform.Find("Model").childCount - cont;
			aux = aux / transform.Find("Model").childCount;
			models.Add(aux, child.gameObject);
			
			if (cont != 0) {
				child.gameObject.SetActive(false);
			} else {
				modelActive = child.gameObject;
			}
			cont++;
		}
		healthMax = health;
	}
	
	public void Attacked (int damage) {
		if (dead) return;
		health -= damage;
		
		if (health <= 0) {
			dead = true;
			smoke.Play();
			elementBroken.SetActive(true);
			elementBroken.GetComponent<EjectParts>().EjectBroken(true);
			soundController.Play(4);
			StartCoroutine(DestroyThis(0.2f));
		} else {
			// Picks the smallest key above the health fraction: at 50 of 100 health, 0.5 selects
			// the 0.667 model, and when no key is above it the model stays as it is.
			float percentHealth = (float)health / (float)healthMax;
			float min = float.MaxValue;
			
			GameObject model = null;
			foreach(float key in models.Keys) {
				if (percentHealth < key && key < min) {
					min = key;
					model = (GameObject) models[key];
				}
			}
			
			if (model != null && model != modelActive) {
				modelActive.SetActive(false);
				modelActive = model;
				modelActive.SetActive(true);
				smoke.Play();
			}
			soundController.PlayRange(0, 0, 4, 1f);
			StartCoroutine(Shake(timeShake));
		}
	}
	
	private IEnumerator Shake(float time) {
		// A hit during a shake adds no time, and the running shake still restores the start
		// position when it ends.
		if(!shaking) {
			shaking = true;
			yield return new WaitForSeconds(time);
			transform.position = initPos;
			shaking = false;
		} else {
			yield return new WaitForSeconds(0);
		}
	}
	
	private IEnumerator DestroyThis(float t) {
		yield return new WaitForSeconds(t);
		Destroy(gameObject);
	}
	
	void Update () {
		if(shaking) {
			Vector3 pos = initPos + Random.insideUnitSphere * amplitudeShake;
			transform.position = pos;
		}
	}
	
	void OnTriggerEnter(Collider collider) {
		if(Utils.SafeCompare(collider.tag, "arrow")) {
			collider.GetComponent<Arrow>().UseInCover();
			Attacked(collider.GetComponent<Arrow>().damage.damage);
		}
	}
}
