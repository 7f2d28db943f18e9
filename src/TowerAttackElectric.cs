/*
 * Runs an electric tower's attack cycle: UpdateAction counts down timeBetweenAttacks, then charges
 * and either attacks or resets. Attack delays the hit by attackRayDelay through Invoke. AttackRay
 * then damages the enemy, splashes damage within the radius, and shows the ray and plays the
 * sound.
 */
using UnityEngine;
using System.Collections.Generic;

public class TowerAttackElectric : TowerAttack {

	private TowerAnimationElectric towerAnimationElectric;

	public float attackRayDelay=0.2f;
	
	public override void Attack ()
	{		
		//time to hit
		Invoke ("AttackRay",attackRayDelay);
	}

	void AttackRay()
	{
		if (attackedEnemy != null)
		{
			if (enemyIA != null) 
			{
				enemyIA.damageEnemy(damage);
				if(damage.radius>0f)
				{
					ApplyDamage(enemyIA.transform.position);
				}
			}
			towerAnimationElectric.attackedEnemy=enemyIA.gameObject;
			//active ray to the target position
			towerAnimationElectric.ActiveRay(enemyIA.transform.position);
			SoundPool.PlaySound("FX_Impacto_Torre_Electrico",SoundPool.SoundType.EXPLOTION);
		} 
		else 
		{
			enemyIA=null;
		}
	}

	void ApplyDamage(Vector3 endPoint)
	{
		Collider[] collider = Physics.OverlapSphere(endPoint,damage.radius);
		List<EnemyIAController> enemies=new List<EnemyIAController>();
		// The main target goes into the list first so the overlap loop does not damage it a second
		// time.
		enemies.Add(enemyIA);
		towerAnimationElectric.ActiveExplosion(endPoint);
		EnemyIAController enemyIAController;
		foreach(Collider col in collider)
		{
			// Each collider is mapped to the EnemyIAController on its root object, so an enemy
			// with several colliders is hit only once.
			enemyIAController=col.transform.root.GetComponent<EnemyIAController>();
			if(enemyIAController!=null && !enemies.Contains(enemyIAController))
			{
				enemies.Add(enemyIAController);
				enemyIAController.damageEnemy(damage);
			}
		}

	}
	
	public override void UpdateAction ()
	{
		// When hasAttacked is set, as ResetAttack does, the next call restarts the countdown, so
		// with no target the tower waits a full timeBetweenAttacks before looking again.
		if(hasAttacked)
		{
			currentTime=timeBetweenAttacks;
			hasAttacked=false;
		}
		else if(0f< currentTime)
		{
			currentTime -= Time.deltaTime;
			
			IdleProcess();
		}
		else
		{
			ClearDeadEnemy();
			towerAnimationElectric.ActiveCharge();
			//let's attack!
			if(attackedEnemy!=null)
			{
				AttackProcess();
			}
			else// no ememies, resets attack
			{
				ResetAttack();
			}
		}
		ClearNullEnemies();
	}

	public override void ResetAttack()
	{
		hasAttacked=true;
	}

	public override void Init()
	{
		towerAnimationElectric=GetComponent<TowerAnimationElectric> ();		
	}

}
