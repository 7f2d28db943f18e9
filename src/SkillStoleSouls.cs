/*
 * Asks every enemy not dead, destroyed or frozen to give up souls using soulsGenerate and
 * soulsStolen.
 */
using UnityEngine;

public class SkillStoleSouls : SkillStoleFromEnemy {
	
	// Editor Health Reduction and addition
	public float soulsGenerate = 0.5f;
	public float soulsStolen = 0.2f;


	protected override void StoleFromEnemy (EnemyIAController enemyIA)
	{
		if (!enemyIA.IsDeadDestroyedOrFrozen)
			enemyIA.StoleSoul(soulsGenerate, soulsStolen);
		
	}
	
}
