/*
 * Runs the ice tower's timed area attack. UpdateAction counts up to timeBetweenAttacks and starts
 * the snowstorm effect near the end of the wait. It then damages every enemy in range once and
 * holds for timeEffect before the next cycle.
 */
using UnityEngine;

public class TowerAttackIce : TowerAttack {

	public float timeEffect;
	protected float currentEffectTime;

	protected bool activeEffect;

	protected GameObject effectAttack;

	protected TowerAnimationIce animationIce;

	protected float sizeEffectAttack = 7.5f;
	
	void Awake() {
		useGUILayout = false;
	}

	public override void Attack() {
		foreach (GameObject enemy in enemies) {
			if(enemy != null) {
				if(enemy.GetComponent<EnemyIAController>().state != EnemyIAController.ENEMY_STATE.DEAD
					&& enemy.GetComponent<EnemyIAController>().state != EnemyIAController.ENEMY_STATE.DESTROY
					&& enemy.GetComponent<EnemyIAController>().state != EnemyIAController.ENEMY_STATE.FROZEN_DEAD) {				
					enemy.GetComponent<EnemyIAController>().damageEnemy(damage);
				}
			}
		}
	}

	public override void Start() {
		effectAttack = transform.FindChild ("TormentaNieve").gameObject;
		animationIce = effectAttack.GetComponent<TowerAnimationIce> ();
		GetComponent<SphereCollider> ().radius = radiusAttack;
		// The effect is scaled to the attack radius at 7.5 units per unit of scale: radius 15
		// gives scale 2.
		effectAttack.transform.localScale = new Vector3(radiusAttack / sizeEffectAttack,
		                                                radiusAttack / sizeEffectAttack,
		                                                radiusAttack / sizeEffectAttack);
		this.enemies = new System.Collections.Generic.List<GameObject>();
		this.attackedEnemy = null;
		currentTime = 0;
	}
	
	public override void UpdateAction(){
		if (currentTime <= this.timeBetweenAttacks) {
			currentTime += Time.deltaTime;
			activeEffect = false;
			// The effect peaks half its length after starting, so the attack lands at its peak:
			// with timeBetweenAttacks 5 and timeEffect 2, it starts at 4 s.
			if(!animationIce.IsActive() && this.timeBetweenAttacks - currentTime <= (timeEffect/2)) {
				animationIce.Active(timeEffect);
			}
		} else {
			if (!activeEffect){
				Attack();
				currentEffectTime = 0;
				activeEffect = true;
			}
			if(currentEffectTime <= timeEffect) {
				currentEffectTime += Time.deltaTime;
			}
			else {
				currentTime = 0;
				activeEffect = false;
			}
		}
	}

	protected override void AddEnemy(GameObject e){
		//Si el ataque es continuo, llamar aqui al damage para que ataque continuamente
		if(!enemies.Contains(e)) {
			// An entering enemy is damaged at once only while a target is set.
			if (attackedEnemy){
				e.GetComponent<EnemyIAController> ().damageEnemy (damage);
			}
			enemies.Add (e);
		}
	}
}
