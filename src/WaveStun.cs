/*
 * Moves a stun wave from its start point toward a target, damaging each enemy it touches once per
 * launch. After distanceWave it returns the wave to the start and hides it. InitData must run
 * before MoveWaveTo, since it caches the transform and fixes the start point.
 */
using UnityEngine;
using System.Collections.Generic;

public class WaveStun : MonoBehaviour {

	private float speedWave;
	private float distanceWave;
	private Damage damageWave;
	private Vector3 directionEnemy;
	private bool moving;
	private Transform transformWave;
	private Vector3 initPos = Vector3.zero;
	private List<EnemyIAController> enemies = new List<EnemyIAController>();

	void Awake() {
		useGUILayout = false;
	}

	public void InitData(float distance, Damage damage, float speed) {
		speedWave = speed;
		distanceWave = distance;
		damageWave = damage; 
		initPos = transform.position;
		transformWave = transform;
	}

	public void MoveWaveTo(Vector3 finishPos) {
		enemies.Clear ();
		moving = true;
		// The direction is not normalized, so speed grows with target distance: a target 10 units
		// away with speedWave 2 moves the wave 20 units per second.
		directionEnemy = finishPos - transformWave.position;
		transformWave.LookAt (finishPos, Vector3.up);
	}

	void Update () {
		if (moving) {
			transformWave.Translate (directionEnemy * Time.deltaTime * speedWave, Space.World);
			if (Vector3.Distance (initPos, transformWave.position) > distanceWave) {
				moving = false;
				transformWave.position = initPos;
				particleSystem.Clear();
				gameObject.SetActive(false);
			}
		}
	}

	void OnTriggerEnter (Collider other) {
		EnemyIAController enemy = other.transform.root.GetComponent<EnemyIAController>();
		if (enemy != null && !enemies.Contains(enemy)) {
			SoundPool.PlaySound("FX_Impacto_Flecha_Stun", SoundPool.SoundType.EXPLOTION);
			enemy.damageEnemy(damageWave);
			enemies.Add(enemy);
		}
	}
}
