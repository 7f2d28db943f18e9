/*
 * Damages up to totalEnemiesAttack enemies from the start of the list. It plays the particle burst
 * only if at least one was damaged, and always plays the impact sound.
 */
using UnityEngine;

public class TowerAttackIce3 : TowerAttack {

	public int totalEnemiesAttack;
	public ParticleSystem pSystem;

	public override void Start() {
		base.Start ();
	}

	public override void Attack() {
		bool removeEnemy = false;
		for (int i = 0; i < enemies.Count && i < totalEnemiesAttack; i++) {
			if (enemies[i] != null && enemies[i].GetComponent<EnemyIAController>() != null) {
				enemies[i].GetComponent<EnemyIAController>().damageEnemy(damage);
				removeEnemy = true;
			}
		}
		if (removeEnemy) {
			pSystem.Play ();
		}
		SoundPool.PlaySound("FX_Impacto_Torre_Hielo", SoundPool.SoundType.EXPLOTION);
	}
}
