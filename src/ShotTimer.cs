/*
 * Times the gap between Reset and RecordTime in real time, unaffected by time scale, for
 * EASYTRIGGER, which passes under 5.1 seconds.
 */
using UnityEngine;

public static class ShotTimer {

	private static float timeMark;
	private static float timeDiff;
	private static bool achievementCompleted = false;
	
	private static  readonly float MAX_TIME = 5.1f ;
	
	public static void Reset () {
		timeMark = Time.realtimeSinceStartup ;
		
	}
	
	public static void RecordTime () {
		timeDiff = Time.realtimeSinceStartup - timeMark;
		
	}
	
	public static bool AchievementCompleted {
		get { return (timeDiff < MAX_TIME) && !achievementCompleted; }

	}
	
	
	


}
