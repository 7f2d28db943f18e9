using UnityEngine;

/// <summary>
/// The archer's bracer: armour while it is worn and, when it has a skill, the Skill components on
/// its own object, which fire once the skill has recharged. The level uses a hidden copy of the
/// prefab for the skill (CharacterIAController.initWeapons).
/// </summary>
public class Bracer : Item {

	// Taken off every hit the archer gets while this bracer is worn.
	public float armor;

	public bool hasSkill;
	// Seconds the skill needs to recharge.
	public float timeReloadSkill = 30f;

	private float improveByBow = 0f;
	private float lastSkillTime;

	void Awake()
	{
		useGUILayout = false;
		// The skill starts charged.
		lastSkillTime = Time.time - timeReloadSkill;
	}

	public void powerUp(CharacterIAController character)
	{
		character.armor += armor;
	}

	public void powerDown(CharacterIAController character)
	{
		character.armor -= armor;
	}

	/// <summary>
	/// The bow's bonus makes the skill recharge faster: 0.25 gives 25% faster.
	/// </summary>
	public void SetImproveByBow(float bonusRechargeSkill)
	{
		improveByBow = bonusRechargeSkill;
	}

	/// <summary>
	/// Recharged fraction of the skill: 1 or more means charged.
	/// </summary>
	public float GetPercReloadSkill()
	{
		if(timeReloadSkill <= 0)
		{
			return 1f;
		}
		return (Time.time - lastSkillTime) * (1f + improveByBow) / timeReloadSkill;
	}

	/// <summary>
	/// Runs every skill of the bracer's object and starts recharging.
	/// </summary>
	public void ActiveSkills()
	{
		foreach(Skill skill in GetComponents<Skill>())
		{
			skill.ExecuteSkill();
		}
		lastSkillTime = Time.time;
	}
}
