/*
 * Turns the poison tower toward its target and fires one reused bullet per throw animation.
 * AttackProcess rotates the tower and calls Attack when the angle is under angleToShoot and no
 * throw is running. Attack plays the throw clip, whose event calls ThrowBullet to launch the
 * bullet. The bullet's HitEvent runs HitEnemy, which stops the bullet and re-parents it under
 * bulletParent. The clip's end calls EndAttack so the next throw can start.
 */
using UnityEngine;

public class TowerAttackPoison : TowerAttack {
	public GameObject enemyToShot;
	private TowerAnimationPoison towerPoisonAnimation;
	
	public GameObject bulletPrefab;
	private GameObject instantiatedBullet;

	private ParticleSystemManager bulletParticlesManager;
	private BulletColliderManager bulletColliderManager;
	private LinearMove bulletMover;

	public Transform rotatingPoint;
	private Vector3 lastPositionOfEnemyOutOfRange;

	private bool isAttacking;

	private Vector3 dirAttackedEnemy, towerForward;
	private Quaternion newRotation;
	private float currentAngle;

	public bool canRotate = true;
	public Transform bulletParent;
	public float speedRotation = 2;
	public float angleToShoot = 1;

	void Awake() {
		useGUILayout = false;
	}

	public override void Init() {
		CreateBullet ();
		towerPoisonAnimation = GetComponent<TowerAnimationPoison> ();
	}

	public override void AttackProcess() {
		if(attackedEnemy != null) {
			RotateTowardsEnemy();
			if(ConditionToAttack() && !isAttacking) {
				Attack();
			}
		}
	}

	public override void IdleProcess() {
		if(attackedEnemy != null ) {
			RotateTowardsEnemy();
		}
	}

	public void ResetBullet() {
		instantiatedBullet.transform.position = bulletParent.position;
		instantiatedBullet.transform.localRotation = Quaternion.identity;
		instantiatedBullet.transform.parent = bulletParent;
	}

	public void ThrowBullet() {
		Vector3 destiny;

		// Aims at the enemy the throw started on if it is still the target, otherwise at the
		// position recorded when the target was removed.
		if (enemyToShot == attackedEnemy && enemyToShot != null) {
			destiny = enemyToShot.transform.position;
		}
		else {
			destiny = lastPositionOfEnemyOutOfRange;
		}

		bulletColliderManager.Reset ();
		bulletParticlesManager.Play ();
		instantiatedBullet.transform.parent = null;
		instantiatedBullet.transform.position = bulletParent.position;
		instantiatedBullet.transform.rotation = Quaternion.identity;
		instantiatedBullet.SetActive (true);
		bulletMover.Init (destiny);
		// hasAttacked is flagged only once the bullet is actually launched.
		hasAttacked = true;
	}

	protected void HitEnemy() {
		bulletParticlesManager.Stop ();
		bulletMover.Stop ();
		ResetBullet ();
	}

	protected override void RemoveEnemy(GameObject deadEnemy) {
		// Records the current target's last position when a target is set.
		if (attackedEnemy != null) {
			lastPositionOfEnemyOutOfRange = attackedEnemy.transform.position;
		}
		base.RemoveEnemy (deadEnemy);
	}

	protected void CreateBullet() {
		instantiatedBullet = Instantiate (bulletPrefab) as GameObject;
		instantiatedBullet.SetActive (false);
		bulletParticlesManager = instantiatedBullet.GetComponent<ParticleSystemManager> ();
		bulletMover = instantiatedBullet.GetComponent<LinearMove> ();
		bulletColliderManager = instantiatedBullet.GetComponent<BulletColliderManager> ();
		bulletColliderManager.damage = damage;
		// Every hit returns the bullet to its parent, so the next ThrowBullet starts from there.
		bulletColliderManager.HitEvent += HitEnemy;
		ResetBullet ();
	}
	
	private void RotateTowardsEnemy() {
		dirAttackedEnemy = attackedEnemy.transform.position - rotatingPoint.position;
		dirAttackedEnemy.y = 0;
		newRotation = Quaternion.LookRotation ( dirAttackedEnemy, Vector3.forward );
		// As in the fire tower, the aiming axis is forward turned -90 degrees, so 90 is added to
		// the target yaw.
		newRotation.eulerAngles = new Vector3( 0, newRotation.eulerAngles.y + 90, 0);
		
		towerForward = Quaternion.AngleAxis(-90, Vector3.up) * rotatingPoint.forward;

		// The angle is measured before this frame's rotation step, so ConditionToAttack uses the
		// angle from the start of the frame.
		currentAngle = Vector3.Angle(dirAttackedEnemy.normalized, towerForward);
		
		// Turns at most speedRotation degrees per second, which is 2 at the default.
		rotatingPoint.rotation = Quaternion.RotateTowards( rotatingPoint.rotation, newRotation, Time.deltaTime * speedRotation);
		
		Debug.DrawRay (rotatingPoint.position, dirAttackedEnemy.normalized * radiusAttack, Color.red);
		Debug.DrawRay (rotatingPoint.position, towerForward * radiusAttack, Color.cyan);
	}

	private bool ConditionToAttack() {
		return Mathf.Abs(currentAngle) < angleToShoot;
	}

	public override void Attack() {
		towerPoisonAnimation.PlayThrowAnimation ();
		enemyToShot = attackedEnemy;
		bulletParticlesManager.Play ();
		SoundPool.PlaySound("Lanzar_flecha_veneno_3", SoundPool.SoundType.EXPLOTION);
		isAttacking = true;
	}

	public void EndAttack() {
		isAttacking = false;
	}
}
