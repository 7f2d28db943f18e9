/*
 * Enemy controller that attacks barricades at half the usual damage and exposes its healing
 * settings as public fields.
 */
using UnityEngine;

public class FraileIAController : EnemyIAController {

	public float percHealthRestore;
	public float radiousHealtRestore;
	public PoolFX.FX_TYPE healthFX;

	private void Awake(){
		useGUILayout = false;
	}
	public override void AttackBarricade ()
	{
		if (barricadeLogic != null) {
			// Halves the inherited damage, so 10 becomes 5.
			barricadeLogic.Attacked (enemyDamageCC/2);
		} else {
		}
	}
}
