/*
 * Skill that grants infinite stamina for timeStaminaUp through the Collector's StaminaLogic.
 */
using UnityEngine;

public class SkillStamina : Skill {

    public float timeStaminaUp;

	// Use this for initialization
	private StaminaLogic stamina;
	private void Awake ()
	{
        useGUILayout = false;
	}
	
    public override void ExecuteSkill()
    {
        base.ExecuteSkill();
        // Found on the first execution, then reused.
        if (stamina == null)
        {
            stamina = GameObject.Find("Collector").GetComponent<StaminaLogic>();
        }
        stamina.ActiveInfinityStamina(timeStaminaUp);
    }
}
