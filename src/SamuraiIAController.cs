/*
 * Enemy controller that hits the barricade for a third of enemyDamageCC. While in SPECIAL_MOVE it
 * deflects body, critical and half hits by switching to DEFLECT instead of taking damage.
 */
using UnityEngine;


public class SamuraiIAController : EnemyIAController {
	
	
	
	
	private void Awake()
	{
		useGUILayout = false;
	}
	
	
	public override void AttackBarricade()
	{
		if (barricadeLogic != null)
			barricadeLogic.Attacked( enemyDamageCC/3 );
	}
	
	public override void damageInBody(Damage d)
	{
		if (state != ENEMY_STATE.SPECIAL_MOVE )
			damageEnemy (d);
		else
			ChangeStateTo(ENEMY_STATE.DEFLECT);
	}
	
	public override void damageInCritical(Damage d)
	{
		if (state != ENEMY_STATE.SPECIAL_MOVE )
			CriticalHit(d);
		else
			ChangeStateTo(ENEMY_STATE.DEFLECT);
	}
	
	/// <summary>
	/// Returns true only when the half hit landed; shieldFlag is ignored.
	/// </summary>
	public override bool damageInHalf(Damage d, bool shieldFlag)
	{
		bool result = false;
		if (state != ENEMY_STATE.SPECIAL_MOVE )
		{			
			result = true;
			HalfHit (d);
		}
		else
			ChangeStateTo(ENEMY_STATE.DEFLECT);
		
		return result;
	}
}
