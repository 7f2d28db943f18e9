/*
 * Builds and drives a scrolling achievements screen: on first initialization it creates one list
 * item per achievement under the scroll, and each time the panel is shown it refreshes lock
 * textures and star images from the achievement controller. Showing is a chain of shadow fade-in
 * then box move-in; hiding is box move-out then shadow fade-out, and the panel is only hidden when
 * that last animation ends. Init must run before ShowPanel or LoadActualValues, since it sets up
 * the items, the controller and the animations they use.
 */
using System;
using System.Collections;
using UnityEngine;

public class AchievementsPanel : SGButton {
	public GameObject achievementItem;
	private AchievementController achievementController;
	public SGScroll achievementScroll;
	public SGButton backButton;
	public SGImage shadowImage;
	
	public Texture2D lockTexture;
	public Texture2D unlockTexture;
	
	private SGFadeAnimation fadeIn;
	private SGFadeAnimation fadeOut;
	private SGMoveAnimation moveIn;
	private SGMoveAnimation moveOut;
	
	/// <summary>
	/// True from HidePanel until the next ShowPanel; the back button checks it so a second click
	/// during the hide animation does not restart it.
	/// </summary>
	private bool isHiding;
	/// <summary>
	/// Counts pending hide animations: HidePanel sets it to 1 and animHidden decrements it, hiding
	/// the panel when it reaches zero.
	/// </summary>
	private int hideMonitor;
	
	public AchievementsPanel() {
	}

	private void Awake() { 
		useGUILayout = false;
	}
	
	public override void Init() {
		if (properties.initialized == false) {
			// Sort order for scroll items compares the second object's instance ID against the
			// first's, so higher IDs come first.
			achievementScroll.SetShortDelegate(delegate(SGObject obja, SGObject objb) {
				return objb.GetInstanceID().CompareTo(obja.GetInstanceID());
			});
			
			achievementController = AchievementController.GetInstance();
			Hashtable achievements = achievementController.GetAchievements();		
			foreach (Achievement achievement in achievements.Values) {
				// Each item is named after its achievement, which is how LoadActualValues finds it
				// again with FindChild.
				AchievementsPanelItem panelItem = SGUtils.CreateSGObject<AchievementsPanelItem>(achievement.GetName(), achievementItem);
				panelItem.typeImage.SetImageTexture(achievement.GetNormalIcon());
				panelItem.nameLabel.SetText(Lang.getText(achievement.GetName()));
		        panelItem.descriptionLabel.SetText(Lang.getText(achievement.GetDescription()));
				panelItem.transform.parent = achievementScroll.transform;
			}
			
			backButton.OnClickAction = delegate(SGEvent eventDown, SGEvent eventUp) {
				SoundPool.PlaySound("GUI_Back", SoundPool.SoundType.GUI);
				if (!isHiding) {
					HidePanel();
				}
			};
			
			moveIn = (SGMoveAnimation)SGAnimation.GetAnimation(FindChild<SGImage>("0_box_Achievements").gameObject, "movein");
			moveOut = (SGMoveAnimation)SGAnimation.GetAnimation(FindChild<SGImage>("0_box_Achievements").gameObject, "moveout");
			// Hide chain: when move-out ends, fade-out plays, and fade-out's end calls animHidden.
			moveOut.endAnimationAction = delegate() {fadeOut.PlayAnimation();};
			
			fadeIn = (SGFadeAnimation)SGAnimation.GetAnimation(shadowImage.gameObject, "fadein");
			fadeIn.endAnimationAction = delegate() {moveIn.PlayAnimation();};
		
			fadeOut = (SGFadeAnimation)SGAnimation.GetAnimation(shadowImage.gameObject, "fadeout");
			fadeOut.endAnimationAction = delegate() {animHidden();};
		
			base.Init();	
		}
	}

	public void LoadActualValues() {
		Hashtable achievements = achievementController.GetAchievements();		
		foreach (Achievement achievement in achievements.Values) {
			AchievementsPanelItem panelItem = achievementScroll.FindChild<AchievementsPanelItem>(achievement.GetName());
			// Unlocked achievements get the unlock texture and no stars; locked ones get the lock
			// texture and as many stars as GetStars returns, e.g. 2 shows the first two and hides
			// the third. Any other count leaves the star images as they were.
			if (achievement.IsUnlocked()) {
				panelItem.SetImageTexture(unlockTexture);
				panelItem.starsImages[0].properties.canShow = false;
				panelItem.starsImages[0].Hide();
				panelItem.starsImages[1].properties.canShow = false;
				panelItem.starsImages[1].Hide();
				panelItem.starsImages[2].properties.canShow = false;
				panelItem.starsImages[2].Hide();
			} else {
				panelItem.SetImageTexture(lockTexture);
				switch (achievement.GetStars()) {
					case 1:
						panelItem.starsImages[0].properties.canShow = true;
						panelItem.starsImages[0].Show();
						panelItem.starsImages[1].properties.canShow = false;
						panelItem.starsImages[1].Hide();
						panelItem.starsImages[2].properties.canShow = false;
						panelItem.starsImages[2].Hide();
						break;
					case 2:
						panelItem.starsImages[0].properties.canShow = true;
						panelItem.starsImages[0].Show();
						panelItem.starsImages[1].properties.canShow = true;
						panelItem.starsImages[1].Show();
						panelItem.starsImages[2].properties.canShow = false;
						panelItem.starsImages[2].Hide();
						break;
					case 3:
						panelItem.starsImages[0].properties.canShow = true;
						panelItem.starsImages[0].Show();
						panelItem.starsImages[1].properties.canShow = true;
						panelItem.starsImages[1].Show();
						panelItem.starsImages[2].properties.canShow = true;
						panelItem.starsImages[2].Show();
						break;
				}
			}
		}
		achievementScroll.scrollPosition.Set(0,0);
		achievementScroll.UpdateScrollList();
	}
	
	public void ShowPanel() {
		properties.canShow = true;
		isHiding = false;
		Show();
		// Values are reloaded on every show, so changes made while the panel was hidden appear.
		LoadActualValues();
		fadeIn.PrepareAnimation();
		moveIn.PrepareAnimation();
		fadeIn.PlayAnimation();
	}
	
	public void HidePanel() {
		isHiding = true;
		hideMonitor = 1;
		moveOut.PrepareAnimation();
		fadeOut.PrepareAnimation();
		
		moveOut.PlayAnimation();
	}
	
	private void animHidden() {
		hideMonitor--;
		if (hideMonitor == 0) {
			Hide();
			properties.canShow = false;
		}
	}	
}
