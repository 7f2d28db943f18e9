/*
 * Enemy controller that skips GUI layout and passes special-move changes to the base.
 */
using UnityEngine;

public class GaloIAController : EnemyIAController 
{
	private void Awake()
	{
		useGUILayout = false;
	}
	
	
	public override void ChangeStateToSpecialMove(ENEMY_STATE newState)
	{
		base.ChangeStateToSpecialMove(newState);
	}
}
