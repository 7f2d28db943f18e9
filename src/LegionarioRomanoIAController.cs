/*
 * Shielded enemy controller: it skips GUI layout, hits the barricade for half of enemyDamageCC,
 * and lets a remaining shield absorb half-zone hits.
 */
using UnityEngine;

public class LegionarioRomanoIAController : EnemyIAController {
	
	private void Awake()
	{
		useGUILayout = false;
	}
	
	public override bool damageInHalf(Damage d, bool shieldFlag)
	{
		// True only when the hit did not land on a live shield.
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
	
	
	public override void AttackBarricade()
	{
		if (barricadeLogic != null)
		barricadeLogic.Attacked( enemyDamageCC/2 );
	}
}
