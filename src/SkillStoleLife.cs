/*
 * Steals a share of life from each non-boss enemy, and once every enemy's effect has arrived,
 * heals the character by percToPlayer of the stolen total.
 */
using UnityEngine;

public class SkillStoleLife : SkillStoleFromEnemy {

	// Private members
	private CharacterIAController characterIA;
	private int totalStolenLife;
	private int currentLifeEffectsArrived;
	
	// Editor Health Reduction and addition
	public float percLifeToSteal = 0.3f;
	public float percToPlayer = 0.3f;
	
	protected override void StoleFromEnemy (EnemyIAController enemyIA)
	{
		// Final bosses are skipped; their effect counts as arrived at once.
		if (enemyIA.type != EnemyIAController.ENEMY_TYPE.FINAL_BOSS) {
			totalStolenLife += enemyIA.StoleLife(percLifeToSteal);
		
		
			CounterFXEffect.Instance.Animate(CounterFXEffect.TYPE.FX_LIFE, enemyIA.transform.position, () => {
				currentLifeEffectsArrived++;
				if (currentLifeEffectsArrived == numEnemiesAffected) {
					// With 50 life stolen and percToPlayer 0.3, the cast gives 15; any fraction is
					// truncated.
					int lifeToPlayer = (int) (totalStolenLife * percToPlayer);
					characterIA.AddHealth(lifeToPlayer);
				}
			});
		} else currentLifeEffectsArrived++;
	}
	
	protected override void Awake ()
	{
		base.Awake ();
		characterIA = GameObject.FindWithTag("character").GetComponent<CharacterIAController>();
	}
	
	
	protected override void InitStole ()
	{
		base.InitStole ();
		// Reset on every execution because these counters persist between skill uses.
		totalStolenLife = 0;
		currentLifeEffectsArrived = 0;
	}
	
}
