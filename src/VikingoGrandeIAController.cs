/*
 * Enemy controller whose half-zone hits land, returning true, only when shieldFlag is false.
 */
using UnityEngine;

public class VikingoGrandeIAController : EnemyIAController
{
	// Use this for initialization
	private void Awake()
	{
		useGUILayout = false;
	}
	
	public override bool damageInHalf(Damage d, bool shieldFlag)
	{
		bool result = false;		
		// A shielded half hit does nothing and returns false.
		if (!shieldFlag)
		{
			result = true;
			HalfHit (d);
		}
		return result;
		
	}
}
