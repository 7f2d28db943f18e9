/*
 * Counts potions for the potion achievements. It keeps a per-battle stamina count for
 * WELLHYDRATED, a lifetime count in Potions that GRENADIER loads and saves through its attribute
 * table, and a general count of both kinds.
 */
using UnityEngine;

public static class PotionCounter  {

	private static int staminaPotionCounter = 0;
	private static int generalPotionCounter = 0;
	
	private static  readonly int MAX_STAMINA_IN_BATTLE = 3 ;
	private static  readonly int MAX_POTIONS = 10 ;
    public static int Potions { get; set; }
	
	public static bool WellHydratedAchievementCompleted {
		get { return staminaPotionCounter == MAX_STAMINA_IN_BATTLE ; }

	}
	
	public static bool GrenadierAchievementCompleted {
		get { return Potions == MAX_POTIONS; }

	}
	
	/// <summary>
	/// Clears only the per-battle counts; Potions keeps its value.
	/// </summary>
	public static void Reset () {
		staminaPotionCounter = 0 ;
		generalPotionCounter = 0 ;
	}
	
	
	public static void AddStaminaPotion () {
		staminaPotionCounter++;
		generalPotionCounter++ ;
	}
	
	public static void AddPotion () {
		Potions++;
		generalPotionCounter++ ;
	}

    public static int GetGeneralPotionsCounter()
    {
        return generalPotionCounter;
    }


}
