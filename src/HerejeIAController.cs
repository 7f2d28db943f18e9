/*
 * Self-destructing enemy: fire damage, reaching the barricade and finishing its path each end in
 * an explosion rather than a normal attack. Deaths by explosion are wired through the
 * explossionManager's InitExplossionEvent, whose handlers switch the enemy to DEAD. explodeFlag
 * and barricadeExplode record how it died, so ChangeStateToDead can pick the explosive death and
 * WaitForDestroy can skip the fatality and soul effects. init must run before damageFire,
 * DesactiveEnemy, ChangeStateToDestroyObstacle or ChangeStateToFinishPath, because they use the
 * cast animation controller.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HerejeIAController : EnemyIAController {

	/// <summary>
	/// Damage given once to each enemy whose root lies within radiousEnemyExplosion when this one
	/// dies by fire.
	/// </summary>
	public int explosionDamage = 10;
	/// <summary>
	/// Damage applied to the character when this enemy reaches the end of its path.
	/// </summary>
	public int characterDamage = 10;
	public float radiousEnemyExplosion = 2.0f;
	
	/// <summary>
	/// Both flags must be true for the explosive death in ChangeStateToDead.
	/// </summary>
	bool explodeFlag;
	bool barricadeExplode;
	AnimationHerejeController animationHerejeController;
	
	private void Awake()
	{
		useGUILayout = false;
		explodeFlag = false;
	}
	
	public override void init()
	{
		base.init();
		// Requires the animation controller to be an AnimationHerejeController; otherwise the cast
		// yields null.
		animationHerejeController = animationController as AnimationHerejeController;
	}
	
	public override void DesactiveEnemy()
	{		
		animationHerejeController.explossionManager.ResetExplossionManager ();
		explodeFlag = barricadeExplode = false;
		base.DesactiveEnemy();
	}
	public override void damageFire(Damage d)
	{
		// Health is kept before zeroing, so calculateDamagePoster gets the health the enemy had
		// (for example 30) while health is already 0.
		int auxHealth = (int)health;
		health = 0;
		// The death happens when the explosion event fires, not here.
		animationHerejeController.explossionManager.InitExplossionEvent += ChangeStateToDeadByAutodestroy;	
		animationHerejeController.PlayFireExplossion();
		d.type = Damage.TYPE.EXPLOSIVE;
		calculateDamagePoster(d, auxHealth); 
		// Keeps the fire explosion on the base death path, and leaves the fatality effect allowed
		// in WaitForDestroy.
		barricadeExplode = false;
		//aplicamos daño posterior a los enemigos que esten en el radio de explosion
		
		Collider[] hitColliders = Physics.OverlapSphere(transform.position, radiousEnemyExplosion);
		// Several colliders can share one root, so the list makes sure each enemy takes
		// explosionDamage only once.
		List<EnemyIAController> enemyList = new List<EnemyIAController> ();
		for(int i=0; i < hitColliders.Length; i++)
		{
			EnemyIAController enemyIAController =  hitColliders[i].transform.root.GetComponent<EnemyIAController>();
			if (hitColliders[i].transform.root.tag=="enemy" && !enemyList.Contains(enemyIAController))
			{
				enemyList.Add (enemyIAController);
				Damage d2 = new Damage();
				d2.type = Damage.TYPE.EXPLOSIVE;
				d2.damage = explosionDamage;
				enemyIAController.damageEnemy(d2);
			}
		}
	}
	public override void ChangeStateToInBarricade(ENEMY_STATE newState)
	{
		// Any arrival at the barricade is redirected to DESTROY_OBSTACLE.
		state = ENEMY_STATE.DESTROY_OBSTACLE;
		ChangeStateTo(state);
	}
	//called when the barricade need to explode
	public override void ChangeStateToDestroyObstacle(ENEMY_STATE newState)
	{
		barricadeExplode = true;
		// Delegates run in subscription order, so the barricade is destroyed before the enemy
		// switches to DEAD.
		animationHerejeController.explossionManager.InitExplossionEvent += DestroyBarricade;
		animationHerejeController.explossionManager.InitExplossionEvent += ChangeStateToDeadByAutodestroy;	
		
		
	}
	void ChangeStateToDeadByAutodestroy()
	{
		explodeFlag = true;
		health = 0;
		ChangeStateTo(ENEMY_STATE.DEAD);		
	}
	
	public override void ChangeStateToFinishPath (ENEMY_STATE newState)
	{
		state = newState;
		character.applyDamageToCharacter(characterDamage);
		animationHerejeController.PlayFireExplossion();
		// The false argument skips the fatality and soul effects; the enemy is removed after 2
		// seconds.
		StartCoroutine(WaitForDestroy(2f, false));
	}
	
	//to play specific death
	public override void ChangeStateToDead(ENEMY_STATE newState)
	{
		// Only an explosion at the barricade sets both flags; a fire explosion uses the base
		// death.
		if (explodeFlag && barricadeExplode)
		{
			animationController.SetTypeOfDead (Damage.TYPE.EXPLOSIVE);
			state = newState;
		} 
		else
		{		
			base.ChangeStateToDead(newState);
		}		
	}
	public override IEnumerator WaitForDestroy (float time, bool activeFX = true)
	{
		// Copied before the wait, so the effect uses the value from when the coroutine started.
		int lastSoulsAux = lastSouls;
		yield return new WaitForSeconds(time);
		if (poolFX != null && activeFX && !barricadeExplode)
		{
			poolFX.Play(PoolFX.FX_TYPE.FATALITY_DEAD,transform.position,true);
			if(CounterFXEffect.Instance != null)
			{
				CounterFXEffect.Instance.AnimateSouls(CounterFXEffect.TYPE.FX_ECTOPLASM,transform.position,lastSoulsAux);
			}
		}
		// The enemy is reported and deactivated whether or not the effects played.
		LevelController.GetInstance().destroyedEnemy(gameObject);
		DesactiveEnemy();
	}

}
