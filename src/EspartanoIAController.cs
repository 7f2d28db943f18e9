/*
 * Enemy controller that hits the barricade for half of enemyDamageCC and lets a remaining shield
 * absorb half-zone hits.
 */
using UnityEngine;

public class EspartanoIAController : EnemyIAController {
	
	public override void AttackBarricade()
	{		
		if (barricadeLogic != null)
		{
			barricadeLogic.Attacked( enemyDamageCC/2 );
		}
	}

	public override bool damageInHalf(Damage d, bool shieldFlag)
	{
		// True only when no live shield took the hit; HalfHit runs in both branches.
		bool result = false;
		if (healthShield > 0 && shieldFlag)//if has shield
		{			
			animationController.HitInShield();
			healthShield -= d.damage;
			if (healthShield <= 0)
			{
				shieldEjectScript.EjectBroken(false);
			}
			HalfHit (d);
		}
		else
		{
			
			result = true;
			HalfHit (d);
		}
		
		return result;
		
	}
}
