/*
 * Shows achievement notifications one at a time as a sliding popup, queuing any that arrive while
 * one is on screen. AddShowAchievementPopup starts LaunchPopUps only when the queue was empty. The
 * head stays queued while it is displayed, and the move-out animation's end callback dequeues it
 * and launches the next. Each showing plays move-in, whose end starts a timed wait before
 * move-out, while a separate coroutine delays the particles and sound. EndAnimationAction hides
 * the popup and its particles.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AchievementPopup : SGButton {
	public SGLabel unlockedLabel;
	public SGLabel labelNameAchievement;
	public SGImage iconAchievement;
	public Texture2D[] iconList;
	public float timeToPlayEffect;
	public ParticleSystem particlesEffect;

	public float timeToMoveOut = 1.25f;
	private SGMoveAnimation moveIn;
	private SGMoveAnimation moveOut;

	/// <summary>
	/// Pending popups in arrival order. The head is the one on screen and stays queued until its
	/// move-out ends, so a non-empty queue means a popup is running.
	/// </summary>
	private Queue<AchievementData> achievementShowQueue;

	public string achievementPopupSound = "GUI_AchievementPopup";

	private struct AchievementData
	{
		public string msgKey;
		public ICON_TYPE iconType;

		public AchievementData(ICON_TYPE iconType, string msgKey)
		{
			this.msgKey = msgKey;
			this.iconType = iconType;
		}
	}

	public enum ICON_TYPE {
		KILLBOARDS,
		POTIONS,
		SHOPPING,
		EXPERIENCE,
		BUILDING,
		SPECIAL
	}

	void Awake() {
		useGUILayout = false;
		achievementShowQueue = new Queue<AchievementData> ();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		unlockedLabel = null;
		labelNameAchievement = null;
		iconAchievement = null;
		iconList = null;
		particlesEffect = null;
		moveIn = moveOut = null;
		achievementShowQueue.Clear ();
		achievementShowQueue = null;
	}

	/// <summary>
	/// The setup runs once, guarded by properties.initialized, even though ShowAchievement calls
	/// Init on every showing. Wiring moveIn's end to WaitForMoveOut keeps each popup fully in for
	/// timeToMoveOut seconds (1.25 by default) before it slides out.
	/// </summary>
	public override void Init() {
		if (!properties.initialized) {
			moveIn = (SGMoveAnimation)SGAnimation.GetAnimation(gameObject, "moveIn");
			moveIn.endAnimationAction = () => {
				StartCoroutine(WaitForMoveOut());
			};
			moveOut = (SGMoveAnimation)SGAnimation.GetAnimation(gameObject, "moveOut");
			base.Init();
			properties.canShow = false;
		}
	}

	private IEnumerator WaitForMoveOut() {
		Debug.Log ("Espero " + this.timeToMoveOut + " para esconder panel de logro");
		yield return new WaitForSeconds(this.timeToMoveOut);
		Debug.Log ("Escondo panel de logro");
		moveOut.PlayAnimation();
	}

	private IEnumerator WaitForPlayEffect() {
		yield return new WaitForSeconds(this.timeToPlayEffect);
		this.particlesEffect.gameObject.SetActive (true);
		this.particlesEffect.Play ();
		SoundPool.PlaySound (this.achievementPopupSound, SoundPool.SoundType.GUI);
	}

	public void AddShowAchievementPopup(ICON_TYPE iconType, string msgKey) {
		// Both branches enqueue. Only an empty queue starts LaunchPopUps, because otherwise a
		// popup is already running and its end callback will reach this entry.
		if(this.achievementShowQueue.Count == 0) {
			this.achievementShowQueue.Enqueue (new AchievementData(iconType, msgKey));
			Debug.Log ("Numero de achievements to show: " + this.achievementShowQueue.Count);
			LaunchPopUps();
		}
		else {
			this.achievementShowQueue.Enqueue (new AchievementData(iconType, msgKey));
		}
	}

	private void LaunchPopUps() {
		AchievementData achDat = this.achievementShowQueue.Peek ();
		ShowAchievement(achDat, () => {
			this.achievementShowQueue.Dequeue ();
			Debug.Log ("Achievement " + achDat.msgKey + " terminado, quedan: " + this.achievementShowQueue.Count);
			if(this.achievementShowQueue.Count > 0) {
				this.LaunchPopUps();
			}
		});
	}

	private void ShowAchievement(AchievementData achievementData, System.Action EndAction) {
		this.gameObject.SetActive (true);
		this.transform.parent = SGObject.sgController.transform;
		this.properties.layersOnParent = SGObject.sgController.layers - 3;
		Init ();
		// This is assigned with = rather than +=. That drops the previous popup's callbacks, so
		// each move-out fires the hide step and only the current EndAction.
		moveOut.endAnimationAction = this.EndAnimationAction;
		if(EndAction != null) {
			moveOut.endAnimationAction += EndAction;
		}
		this.StartCoroutine (WaitForPlayEffect());	
		moveIn.PlayAnimation ();
		unlockedLabel.SetText ("Achievement Unlocked", false);
		labelNameAchievement.SetText (achievementData.msgKey, false);
		// iconList is indexed by enum position, so it needs one texture per ICON_TYPE in declared
		// order. EXPERIENCE, for example, reads iconList[3].
		iconAchievement.SetImageTexture (iconList [(int)achievementData.iconType]);
		Debug.Log ("Muestro achievement!!");
	}

	public void EndAnimationAction()
	{
		this.gameObject.SetActive (false);
		this.particlesEffect.gameObject.SetActive (false);
	}
}
