/*
 * Shows a timed hint arrow pointing at the skill button until the skill has been used a set number
 * of times. The use count is stored in PlayerPrefs per save slot. Init reads the stored count and
 * subscribes to game events only while the count is under the limit. The arrow appears when
 * stamina runs out and hides after a timeout, at level end, on a new wave, on pause, or when the
 * skill is used. All state is static, so Destroy must undo Init's subscriptions.
 */
using System.Collections;
using UnityEngine;

public class SkillArrowHelp { 
	private static string keyPlayerPrefs;
	/// <summary>
	/// This is the time in seconds before the coroutine hides a shown arrow.
	/// </summary>
	private static float timeToHide=4;
	private static bool arrowActive = false;
	private static bool skillButtonDisabled = false;
	private static int arrowShowCount = 0;

	private static GUIArrowData arrowData;
	private static int currentSkillUses;
	private static int MAX_SKILL_USES = 2;
	private static string PLAYERPREFS_KEY_SKILL_USE = "SkillUses";

	public static void Init () {
		TutorialGUIFactory.Init ();

		keyPlayerPrefs = PLAYERPREFS_KEY_SKILL_USE+GameController.GetInstance().GetSlotGame (); 
		currentSkillUses = PlayerPrefs.GetInt (keyPlayerPrefs);

		// With MAX_SKILL_USES at 2, a slot that already has two stored uses subscribes to nothing,
		// so the arrow never appears.
		if (currentSkillUses < MAX_SKILL_USES) {

			arrowData = GUIArrowData.Create (0,0,0.5f, 0.5f);
			arrowData.initPos.guiPosition_IPadFull = new Vector2 (1580, 200);
			arrowData.initPos.guiPosition_IPhone4s = new Vector2 (740, 90);
			arrowData.initPos.guiPosition_IPhone5 = new Vector2 (925, 90);
			arrowData.endPos.guiPosition_IPadFull = new Vector2 (1580, 240);
			arrowData.endPos.guiPosition_IPhone4s = new Vector2 (740, 110);
			arrowData.endPos.guiPosition_IPhone5 = new Vector2 (925, 110);

			GameGUI.OnStaminaOverEvent += ShowArrow;
			StageInfo.OnEndLevelEvent += HideArrow;
			StageInfo.OnNewWaveEvent += HideArrow;
			OptionsPanel.OnPauseRaiseEvent += HideArrow;
			SkillStaminaMin.OnSkillUse += SkillUsed;
		}
	}


	public static void DisabledSkillButton () {
		skillButtonDisabled = true;
	}

	public static void EnabledSkillButton () {
		skillButtonDisabled = false;
	}

	public static void Destroy () {
		GameGUI.OnStaminaOverEvent -= ShowArrow;
		StageInfo.OnEndLevelEvent -= HideArrow;
		StageInfo.OnNewWaveEvent -= HideArrow;
		OptionsPanel.OnPauseRaiseEvent -= HideArrow;
		SkillStaminaMin.OnSkillUse -= SkillUsed;
	}

	public static void ShowArrow () {
		if (currentSkillUses < MAX_SKILL_USES && !arrowActive && !skillButtonDisabled) {
		
			arrowActive = true;
			// Each show gets a new number, which the coroutine captures so it can tell whether its
			// own arrow is still the current one.
			arrowShowCount++;
			TutorialGUIFactory.ShowTutorialArrow (arrowData); 

			CoroutineController.LaunchCoroutine(EndArrowWhenTimeIsDone);
		}
	}

	public static void HideArrow () {
		arrowActive = false;
		TutorialGUIFactory.HideInmediateTutorialArrow (arrowData);
	}

	public static void SkillUsed () {
		if (arrowActive) HideArrow ();

		// The count stops at the limit. For example, a stored 1 becomes 2 and is saved, after
		// which ShowArrow's condition fails.
		if (currentSkillUses < MAX_SKILL_USES) {
			currentSkillUses ++;
			PlayerPrefs.SetInt (keyPlayerPrefs, currentSkillUses);
		}
	}

	public static void DestroyPlayerPrefs (int slot) {
		// This builds the same key as Init: the prefix followed by the slot.
		PlayerPrefs.DeleteKey (PLAYERPREFS_KEY_SKILL_USE+slot);
	}

	private static IEnumerator EndArrowWhenTimeIsDone() {
		// Example: the first show sets the count to 1, an event hides it, and a second show makes
		// it 2. When the first coroutine wakes, it sees 1 != 2 and exits, leaving the second arrow
		// visible.
		int showId = arrowShowCount;
		yield return new WaitForSeconds (timeToHide);
		// Only hides the arrow shown by the same ShowArrow call, using the non-immediate hide.
		if (showId != arrowShowCount) yield break;
		arrowActive = false;
		TutorialGUIFactory.HideTutorialArrow (arrowData);
	}
}
