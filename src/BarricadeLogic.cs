/*
 * Keeps a list of enemies that enter this barricade's trigger while facing it, and prunes that
 * list every frame. Attacked lowers health. While health stays above zero, it may swap in a more
 * damaged model, then plays a hit sound and starts a shake that jitters the position around
 * initPos in Update until the timer ends. Reaching zero health, or calling Destroy, frees the
 * listed enemies, ejects broken parts and removes the object after 0.2 seconds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BarricadeLogic : MonoBehaviour {
	public List<EnemyIAController> enemies;
	public int health;
	public float timeShake = 0.5f;
	public float amplitudeShake = 0.075f;
	

	private int healthMax;
	private bool shaking = false;
	private Vector3 initPos;
	private GameObject modelActive;
	private ParticleSystem smoke;
	private GameObject elementBroken;
	private SoundController soundController;

	private Hashtable models = new Hashtable();
	private List<EnemyIAController> enemiesBackup = null;

	void Awake() {
		//To remove a warning
		this.useGUILayout = false;
	}
	// Set up as Cover.Start does; initPos comes from SetInitPos once the barricade has risen.
	void Start() {
		soundController = GetComponent<SoundController>();
		smoke = transform.FindChild("Polvo").GetComponent<ParticleSystem>();
		elementBroken = transform.FindChild("TrozosCobertura").gameObject;
		enemiesBackup = new List<EnemyIAController>();
		// Child i of n gets key (n - i) / n; only the first child starts shown.
		int cont = 0;
		foreach (Transform child in transform.Find("Model")) {
			models.Add((float)(transform.Find("Model").childCount - cont) / transform.Find("Model").childCount, child.gameObject);
			if (cont != 0) {
				child.gameObject.SetActive(false);
			} else {
				modelActive = child.gameObject;
			}
			cont++;
		}
		healthMax = health;
	}
	public void SetInitPos(Vector3 v) {
		initPos = v;
	}
	public void Destroy() {
		health = 0;
		NotifyDestroyToEnemy();
	}

	public void Attacked(int damage) {
		health -= damage;
		if (health <= 0) {
			NotifyDestroyToEnemy();
		} else {
			// Picks the smallest key above the health fraction; with keys 0.75, 0.5 and 0.25, a
			// health of 30 out of 100 gives 0.3, so the model under key 0.5 is chosen.
			float percent = (float)health / (float)healthMax;
			float lesserPercent = float.MaxValue;
			GameObject model = null;
			foreach (float p in models.Keys) {
				if (percent < p && p < lesserPercent) {
					lesserPercent = p;
					model = (GameObject)models[p];
				}
			}
			//Changing model and particle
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

	IEnumerator Shake(float time) {
		// A hit during a shake does not extend it, so only one timer restores the position.
		if (!shaking) {
			shaking = true;
			yield return new WaitForSeconds(time);
			transform.position = initPos;
			shaking = false;
		}
		else {
			yield return new WaitForSeconds(0);
		}
	}

	public void NotifyRemoveStrategic() {
		foreach (EnemyIAController enemy in enemies) {
			if (enemy != null) {
				enemy.ExitFromBarricade(this);
			}
		}		
	}

	public void NotifyDestroyToEnemy() {
		foreach (EnemyIAController enemy in enemies) {
			if (enemy != null) {
				enemy.ExitFromBarricade(this);
			}
		}
		smoke.Play();
		elementBroken.SetActive(true);
		elementBroken.GetComponent<EjectParts>().EjectBroken(true);
		soundController.Play(4);
		StartCoroutine(DestroyThis(0.2f));
	}

	IEnumerator DestroyThis(float t) {
		yield return new WaitForSeconds(t);
		((StrategicObject)GetComponent(typeof(StrategicObject))).baseElement.GetComponent<BoxCollider>().enabled = true;
		Destroy(gameObject);
	}

	void Update() {
		if (shaking) {
			Vector3 newPos = initPos + (Random.insideUnitSphere * amplitudeShake);
			transform.position = newPos;
		}
		// Builds the survivors in a second list because the list cannot be changed while it is
		// being iterated.
		enemiesBackup.Clear();
		foreach(EnemyIAController enemy in enemies) {
			if (enemy!=null && enemy.gameObject.activeSelf && !enemy.IsDeadDestroyedOrFrozen) {
				enemiesBackup.Add(enemy);
			}
		}
		enemies.Clear();
		enemies.AddRange(enemiesBackup);
	}

	void OnTriggerEnter(Collider collider) {
		if ( Utils.SafeCompare(collider.transform.root.tag, "enemy") ) {
			Vector3 posEnemy1 = collider.transform.position;
			Vector3 posEnemy2 = collider.transform.position + collider.transform.forward;
			// Accepts the enemy only if a point one unit ahead of it is closer to the barricade,
			// so the enemy is facing it.
			if (Vector3.Distance(posEnemy1, transform.position) > Vector3.Distance(posEnemy2, transform.position)) {
				EnemyIAController enemyAux = collider.transform.root.GetComponent<EnemyIAController>();
				// An enemy with several colliders is registered only once.
				if (!enemies.Contains(enemyAux)) {
					enemies.Add(enemyAux);
					enemyAux.EnterInBarricade(this);
				}
			}
		}
	}
}
