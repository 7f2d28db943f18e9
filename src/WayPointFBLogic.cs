/*
 * Adds two integer settings to WayPointLogic; Awake still builds the base rails.
 */
using UnityEngine;

public class WayPointFBLogic : WayPointLogic 
{		
	public int totalFireBalls = 0;
	public int waveThrowIndex = 0;
	
	protected override void Awake()
	{
		base.Awake();
		useGUILayout = false;
	}	
}
