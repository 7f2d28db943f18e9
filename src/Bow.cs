using UnityEngine;

/// <summary>
/// The archer's bow: draw speed, arrow speed and drop, and the bonuses it gives to the arrows'
/// damage, the stamina and the bracer's skill recharge.
/// </summary>
public class Bow : Item {

	public enum BOWSIZE {BIG, MEDIUM, SMALL};

	/// <summary>
	/// Bonuses of the bow; all of them 0 on a plain bow.
	/// </summary>
	[System.Serializable]
	public class BonusBow
	{
		// Added to each arrow's damage.
		public int bonusDamage;
		// Added to the stamina recharge per second.
		public int bonusRechargeStamina;
		// Taken off each arrow's stamina cost.
		public int bonusCostStamina;
		// Fraction by which the bracer's skill recharges faster: 0.25 gives 25% faster.
		public float bonusRechargeSkill;
	}

	/// <summary>
	/// Moves the aim pointer while the bow is drawn: a heavy bow trembles.
	/// </summary>
	[System.Serializable]
	public class BowShowModify
	{
		// Tremble of the pointer, in screen fractions per second; 0 leaves the pointer still.
		public float tremble;

		public Vector2 updateBowModify(Vector2 offset)
		{
			if(tremble > 0)
			{
				offset += Random.insideUnitCircle * tremble * Time.deltaTime;
			}
			return offset;
		}
	}

	// Divides the draw time and speeds the draw clips: 2 draws twice as fast.
	public float performanceTimeTense = 1f;
	// Impulse given to the arrow.
	public float velocityArrow = 30f;
	// Downward accelerations applied to the arrow in flight.
	public float offsetY_general;
	public float offsetY_shot;

	public BOWSIZE bowSize = BOWSIZE.MEDIUM;

	public BonusBow bonusBow = new BonusBow();
	public BowShowModify bowShowModify = new BowShowModify();

	void Awake()
	{
		useGUILayout = false;
	}

	public BOWSIZE GetBowSize()
	{
		return bowSize;
	}

	/// <summary>
	/// Adds the bow's bonus to an arrow's damage and marks it on the damage, so a poison tick can
	/// take it off again (Damage.DesactiveBowBonus).
	/// </summary>
	public void addDamage(Damage damage)
	{
		damage.damage += bonusBow.bonusDamage;
		damage.SetBonusForBow(bonusBow.bonusDamage);
	}

	/// <summary>
	/// Gives the bow's stamina bonuses to the level's stamina.
	/// </summary>
	public void powerUp(StaminaLogic staminaLogic)
	{
		staminaLogic.SetBowImprove(bonusBow.bonusRechargeStamina, bonusBow.bonusCostStamina);
	}
}
