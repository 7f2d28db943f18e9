/*
 * Skill that fires the static OnSkillUse event and then raises stamina by improveStamina;
 * SkillArrowHelp is set up in Start and torn down on destroy.
 */
using UnityEngine;

public class SkillStaminaMin : Skill {
	
	// Use this for initialization
	private StaminaLogic stamina;
	public float improveStamina;
	
	public static event System.Action OnSkillUse = () => { };
	
	private void Awake ()
	{
		useGUILayout = false;
		// Drops any handlers left on the static event.
		OnSkillUse = () => {};
	}
	void Start () {
		SkillArrowHelp.Init();
		stamina = GameObject.Find("Collector").GetComponent<StaminaLogic>();
	}
	
	private void OnDestroy() {
		SkillArrowHelp.Destroy();
		OnSkillUse = null;
	}
	
	public override void ExecuteSkill()
	{
        base.ExecuteSkill();
		OnSkillUse();
		stamina.ActiveMinSkillStamina(improveStamina);
    }
}
