/*
 * Fires one reusable bullet in a parabolic arc at the attacked enemy. Init must run first: it
 * creates the inactive bullet, gives its collider manager the tower's damage, and subscribes to
 * the mover's end-of-move event, which triggers the hit. ResetAttack re-arms the bullet and shows
 * it at the shooter, and Attack launches it and plays the cannon animation.
 */
using UnityEngine;

public class TowerAttackBullet : TowerAttack {

	public float timeEffect;

	public Transform shooter;

	public GameObject bulletPrefab;
	private GameObject bulletInstantiated;
	private Animation towerAnimation;
	private BulletColliderManager bulletColliderManager;
	private ParabolicMove bulletMover;

	void Awake()
	{
		useGUILayout = false;
	}

	public override void Init ()
	{
		towerAnimation= transform.FindChild("Model").GetComponent<Animation>();

		//instantiate bullet
		bulletInstantiated=GameObject.Instantiate(bulletPrefab) as GameObject;
		bulletInstantiated.SetActive (false);
		bulletColliderManager=bulletInstantiated.GetComponent<BulletColliderManager>();
		bulletColliderManager.damage=damage;
		bulletMover=bulletInstantiated.GetComponent<ParabolicMove>();
		bulletMover.EndMoveAction+=EndMoveAction;

	}

	void EndMoveAction ()
	{
		bulletColliderManager.HitAction();
	}

	public override void ResetAttack()
	{
		bulletColliderManager.Reset();
		bulletInstantiated.transform.position=shooter.position;
		bulletInstantiated.SetActive(true);
	}

	public override void Attack ()
	{
		if (attackedEnemy != null)
		{
			SoundPool.PlaySound("FX_Lanzamiento_Torre_Explosivo",SoundPool.SoundType.EXPLOTION);
			bulletInstantiated.transform.position=shooter.position;
			bulletInstantiated.transform.rotation=shooter.rotation;
			bulletMover.Init(attackedEnemy.transform);
			towerAnimation["Ataque_Canon_Bomber"].speed=2;
			towerAnimation.Play("Ataque_Canon_Bomber");
		}
	}
	void OnDestroy()
	{
		shooter=null;
		bulletPrefab=null;

		// The bullet was instantiated without a parent, so it is not a child of the tower and has
		// to be destroyed here explicitly.
		GameObject.Destroy(bulletInstantiated);
		bulletInstantiated=null;
		towerAnimation=null;
		bulletColliderManager=null;
		bulletMover=null;
	}
}
