/*
 * Sends a stun wave at the current target. Init configures and hides the wave, and Attack, only
 * when a target is set, plays the model clip and sound and launches the wave.
 */
using UnityEngine;

public class TowerAttackStun : TowerAttack {

	public WaveStun waveStun;
	public float distanceWave;
	public float speedWave;
	public Animation animationModel;

	void Awake() {
		useGUILayout = false;
	}

	public override void Init() {
		waveStun.InitData(distanceWave, damage, speedWave);
		waveStun.gameObject.SetActive (false);
	}

	public override void Attack() {
		if (attackedEnemy != null) {
			animationModel.Play("TowerStunAttack");
			SoundPool.PlaySound("FX_Impacto_Torre_Stun", SoundPool.SoundType.EXPLOTION);
			waveStun.gameObject.SetActive(true);
			waveStun.MoveWaveTo(attackedEnemy.transform.position);
		}
	}
}
