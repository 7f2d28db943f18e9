/*
 * Keeps the player's stamina between 0 and totalStamina and reports changes to the GameGUI. Start
 * reads a per-level recharge multiplier from PlayerPrefs and then refills in a loop every 0.1 s.
 * Arrows check CanUse before calling SpendStamina, and timed boosts can refill stamina or suspend
 * spending. SetBowImprove sets a flat recharge bonus and a cost discount.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StaminaLogic : MonoBehaviour 
{
	public float staminaPerSeconds = 1f;
	public float totalStamina = 100f;

	public float currentStamina; 
	GameGUI gameGUI;

	int improveRechargeStamina = 0;
	int improveCostStamina = 0;

	bool infinityStaminaFlag = false;

	float difficultImproveRecharge = 1f; 

	void Awake()
	{
		useGUILayout = false;
	}
	
	IEnumerator Start () 
	{
		currentStamina = totalStamina;

		gameGUI = (GameGUI)GameObject.FindObjectOfType(typeof(GameGUI));
		
		float stageStaminaChange = 0;
		
		// The key contains the difficulty except on EASY. A missing key reads as 0, which is
		// treated as 1.
		if(LevelController.GetInstance().GetDifficult()!=GameController.DIFFICULT.EASY)
		{
			stageStaminaChange = PlayerPrefs.GetFloat(ValuesManager.RECHARGESTAMINA_PREFIX+LevelController.GetInstance().GetDifficult().ToString()+LevelController.GetInstance().getLevelName());
		}
		else
		{
			stageStaminaChange = PlayerPrefs.GetFloat(ValuesManager.RECHARGESTAMINA_PREFIX+LevelController.GetInstance().getLevelName());
		}
		
		if(stageStaminaChange==0f)
		{
			stageStaminaChange = 1f;
		}
		
		if(LevelController.GetInstance().GetDifficult()==GameController.DIFFICULT.HARD)
		{
			difficultImproveRecharge = 1f*stageStaminaChange;
		}
		else if(LevelController.GetInstance().GetDifficult()==GameController.DIFFICULT.MEDIUM)
		{
			difficultImproveRecharge = 1.05f*stageStaminaChange;
		}
		else if(LevelController.GetInstance().GetDifficult()==GameController.DIFFICULT.EASY)
		{
			difficultImproveRecharge = 1.20f*stageStaminaChange;
		}
		
		// Each 0.1 s tick adds a tenth of the per-second rate. Example: 1 per second, no bonus,
		// EASY with multiplier 1 gives 0.12 per tick, or 1.2 per second.
		while(true)
		{
			GenerateStamina();
			yield return new WaitForSeconds(0.1f);
		}
	}
	
	public bool CanUse(int staminaCost)
	{
		// The comparison is strict: a cost of 5 with a discount of 1 needs more than 4 stamina.
		return staminaCost-improveCostStamina < currentStamina;
	}
		
	public void SpendStamina(float f)
	{
		if(!infinityStaminaFlag)
		{
			currentStamina -= f;
			// Adding the discount back makes the net cost f minus improveCostStamina.
			currentStamina += improveCostStamina;
			if(currentStamina<=0)
			{
				currentStamina = 0f;
			}
			
			gameGUI.NotifyStaminaUpdated(totalStamina, currentStamina);
		}
	}
	
	public int GetTotalStamina()
	{
		return (int)(totalStamina);
	}
	
	public int GetImprovedStamina()
	{
		return improveCostStamina;
	}
	
	public void SetBowImprove(int recharge, int cost)
	{
		improveCostStamina = cost;
		improveRechargeStamina = recharge;
	}
	
	void GenerateStamina()
	{
		currentStamina += (staminaPerSeconds + improveRechargeStamina)*difficultImproveRecharge/10;
		if (currentStamina > totalStamina)
		{
			currentStamina = totalStamina;
		}
		
		gameGUI.NotifyStaminaUpdated(totalStamina, currentStamina);
	}
	
	public void ActiveInfinityStamina(float t)
	{
		StartCoroutine(InfinityStamina(t));
	}
	
	public void ActiveMinSkillStamina(float f)
	{
		StartCoroutine(MinStamina(f));
	}

	IEnumerator MinStamina(float f)
	{
		currentStamina += f;
		
		if(currentStamina> totalStamina)
		{
			currentStamina = totalStamina;
		}
		
		gameGUI.NotifyStaminaInfinity(true);
		gameGUI.NotifyStaminaUpdated(totalStamina, currentStamina);
		
		yield return new WaitForSeconds(0.25f);
		gameGUI.NotifyStaminaInfinity(false);
	}
	
		
	IEnumerator InfinityStamina(float t)
	{
		infinityStaminaFlag = true;
		
		currentStamina = totalStamina;
		
		gameGUI.NotifyStaminaInfinity(true);
		gameGUI.NotifyStaminaUpdated(totalStamina, currentStamina);
		yield return new WaitForSeconds(t);
		gameGUI.NotifyStaminaInfinity(false);
		infinityStaminaFlag = false;
	}

}
