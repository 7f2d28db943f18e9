/*
 * Enemy controller that skips GUI layout and hits the barricade for a third of enemyDamageCC.
 */
using UnityEngine;

public class GladiadorMedianoIAController : EnemyIAController {
	
	private void Awake()
	{
		useGUILayout = false;
	}
	
	public override void AttackBarricade()
	{
		if (barricadeLogic != null)
			barricadeLogic.Attacked(enemyDamageCC/3);
	}
}
