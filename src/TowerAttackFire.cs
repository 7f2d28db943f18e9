/*
 * Aims a catapult at the current target and throws one reused fireball. Each UpdateAction turns
 * the catapult toward the target and, once it is within angleToShoot, asks TowerAnimationFire to
 * play the throw. The clip event calls ThrowBall, and the clip's end calls StartRotate and
 * ResetFireBall. canAttack stays false from the throw until ResetFireBall, and enemyToShot
 * remembers whom the throw was aimed at.
 */
using UnityEngine;

[RequireComponent(typeof(TowerAnimationFire))]
public class TowerAttackFire : TowerAttack {
	
	public GameObject enemyToShot;
	public Transform catapult;
	public float speedRotation = 1;
	public float angleToShoot = 5f;
	public bool canRotate = true;
	
	public GameObject fireBall;
	public Transform fireBallParent;
	public GameObject fireballInstantiated;
	private TowerAnimationFire towerFireAnimation;
	private ParabolicMove fireBallMover;
	private BulletColliderManager bulletColliderManager;
	private Vector3 lastPositionOfEnemyOutOfRange;
	private bool canAttack = true;

	void Awake() {
		useGUILayout = false;
	}

	public override void Init() {
		CreateFireBall ();
		towerFireAnimation = GetComponent<TowerAnimationFire> ();
	}

	public void CreateFireBall() {
		// The fireball is created once in Init and reused for every throw.
		fireballInstantiated = Instantiate(fireBall, fireBallParent.position, fireBallParent.rotation) as GameObject;
		fireballInstantiated.transform.parent = fireBallParent;
		fireBallMover = fireballInstantiated.GetComponent<ParabolicMove> ();
		bulletColliderManager = fireballInstantiated.GetComponent<BulletColliderManager> ();
		bulletColliderManager.damage = damage;
	}

	public void ResetFireBall() {
		fireballInstantiated.transform.parent = fireBallParent;
		fireballInstantiated.transform.position = fireBallParent.position;
		fireballInstantiated.transform.rotation = fireBallParent.rotation;
		bulletColliderManager.Reset ();
		fireballInstantiated.SetActive (true);
		canAttack = true;
	}

	protected override void RemoveEnemy (GameObject deadEnemy) {
        enemyToShot = null;
	    if (canRotate) {
	        towerFireAnimation.Stop ();
	    }
	    // The last position is recorded only when there is a current target.
	    if (attackedEnemy != null) {
	        lastPositionOfEnemyOutOfRange = attackedEnemy.transform.position;
	    }
		// The position is taken before the base removal runs; ThrowBall falls back to it when the
		// thrown-at enemy is no longer the target.
		base.RemoveEnemy (deadEnemy);
	}

	public override void UpdateAction(){
        ClearNullEnemies ();
		// With no active target, only a stale enemyToShot is cleaned up, once it is inactive or
		// dead, destroyed or frozen.
		if (attackedEnemy == null || !attackedEnemy.activeSelf) {
			if (enemyToShot != null) {
				if (!enemyToShot.activeSelf || enemyToShot.GetComponent<EnemyIAController>().IsDeadDestroyedOrFrozen) {
					enemyToShot = null;
				}
			}
			return;
		}
		//throw fireball to enemy
		if( enemyIA.IsDeadDestroyedOrFrozen ) {
			ClearNullEnemies();
			UpdateAttackedEnemy();
		}else
			if ( canRotate){
			Vector3 dir = (attackedEnemy.transform.position - catapult.position);
			dir.y = 0;
			Quaternion newRotation = Quaternion.LookRotation( dir, Vector3.forward );
			// The catapult's aiming axis is its forward turned -90 degrees about up, hence +90 on
			// the target yaw here and the matching dirGun below.
			newRotation.eulerAngles = new Vector3( 0, newRotation.eulerAngles.y + 90, 0 );
			
			Vector3 dirGun = Quaternion.AngleAxis(-90, Vector3.up) * catapult.forward;
			
			float angle = Vector3.Angle(dir.normalized, dirGun);
			Debug.DrawRay( catapult.position, dir.normalized * radiusAttack, Color.red );
			Debug.DrawRay( catapult.position, dirGun * radiusAttack, Color.cyan );
			// With angleToShoot 5, a target 3 degrees off the aiming axis triggers a throw, while
			// one 10 degrees off only turns the catapult.
			if(Mathf.Abs(angle) < angleToShoot && canAttack){
                if (attackedEnemy == null && enemyToShot != null && !enemyToShot.activeSelf) {
                    enemyToShot = null;
                } else if(towerFireAnimation.PlayThrowAnimation()) {
                    SoundPool.PlaySound("Lanzar_flecha_fuego_3", SoundPool.SoundType.EXPLOTION);
					enemyToShot = attackedEnemy;
					canAttack = false;
				}
			}else{
				// The sign of the dot product with forward picks the turning clip; an exact zero
				// plays neither.
				float dif = Vector3.Dot( dir.normalized, catapult.forward.normalized );
				if( dif > 0){
					towerFireAnimation.PlayRotateRight();
				}else if (dif < 0){
					towerFireAnimation.PlayRotateLeft();
				}
			}
			// Turns at most speedRotation degrees per second, which is 1 degree per second at the
			// default.
			catapult.rotation = Quaternion.RotateTowards( catapult.rotation, newRotation , Time.deltaTime * speedRotation);
		}else if (attackedEnemy == null) {
            enemyToShot = null;
            ClearNullEnemies ();
			StopRotate();
            towerFireAnimation.Stop();
        }
	}

	public void ThrowBall() {
        if (fireballInstantiated.gameObject.activeSelf) {
            Vector3 destiny;
            // Three cases: an enemyToShot that went inactive while there is no target, the target
            // the throw was aimed at, or the position recorded in RemoveEnemy.
            if (attackedEnemy == null && enemyToShot != null && !enemyToShot.activeSelf) {
                destiny = enemyToShot.transform.position;
                enemyToShot = null;
            } else if (enemyToShot == attackedEnemy && enemyToShot != null) {
                destiny = enemyToShot.transform.position;
            } else {
                destiny = lastPositionOfEnemyOutOfRange;
            }
	    
		    fireBallMover.Init(destiny );
        }
	    // Detached even when inactive so the fireball no longer follows the catapult;
	    // ResetFireBall re-parents it.
	    fireballInstantiated.transform.parent = null;
	}

	public void StopRotate() {
		canRotate = false;
	}

	public void StartRotate(){
		canRotate = true;
	}
	
}
