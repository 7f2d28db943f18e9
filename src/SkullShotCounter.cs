/*
 * Holds skullshot counts for three achievements: a per-battle total, an unbroken streak, and a
 * lifetime total that ARCHERMASTER loads from its saved attributes. The completion properties test
 * exact equality, so each is true only while its count sits exactly at its target.
 */
using UnityEngine;

public static class SkullShotCounter {

	
	private static int skullShotsInBattle = 0;
	private static  readonly int MAX_SKULLSHOTS_IN_BATTLE = 30  ;
	private static  readonly int MAX_SKULLSHOTS = 500 ;
	private static  readonly int MAX_CONTINUOUS_BULLSEYE = 7 ;
	

	private static int skullShotsInBattleInARow = 0;
	
	
	public static int SkullShots { get; set; }
	
	
	public static bool MarksmanAchievementCompleted {
		get { return skullShotsInBattle == MAX_SKULLSHOTS_IN_BATTLE;}

	}
	
	public static bool ArcherMasterAchievementCompleted {
		get { return SkullShots == MAX_SKULLSHOTS; }

	}
	
	public static bool BullsEyeAchievementCompleted {
		get { return skullShotsInBattleInARow == MAX_CONTINUOUS_BULLSEYE; }

	}
	
	public static void Reset () {
		skullShotsInBattle = 0 ;
	}
	
	public static void ResetContinous () {
		skullShotsInBattleInARow = 0 ;
	}
	
	/// <summary>
	/// Adds to both per-battle counts; Reset and ResetContinous clear them separately.
	/// </summary>
	public static void AddSkullShotInBattle () {
		skullShotsInBattle++;
		skullShotsInBattleInARow++;
	}
	
	public static void AddSkullShot() {
		SkullShots++;
	}
	
	public static float GetTotalSkullShot() {
		return skullShotsInBattle ;
		
	}
	


}
