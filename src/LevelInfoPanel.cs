/*
 * Shows a level's details and lets the player cycle the difficulty and start the level. ShowPanel
 * fills the labels, image and scores from a LevelDetailInfo and slides the preview box in. The
 * level button cycles Medium to Hard to Easy and back, and each click reruns UpdateScores for the
 * next difficulty. Leaving goes through HidePanel. When its slide-out ends, the panel hides and
 * runs initLevelAction; the back button clears that action and the go button keeps it, so only the
 * go path starts the level.
 */
using UnityEngine;

public class LevelInfoPanel : SGButton {

	public SGLabel nameLabel;
	public SGImage levelImage;
	public SGLabel descriptionLabel;

	public SGImage completeImageEasy;
	public SGImage completeImageMedium;
	public SGImage completeImageHard;

	public SGButton levelButton;

	public SGImage[] starsCollectedImages;
	public SGLabel bestScoreLabel;
	public SGLabel goldCollectedLabel;

	public SGButton backButton;
	public SGButton goLevelButton;

	public Texture2D levelEasyNormal;
	public Texture2D levelEasyPushed;
	public Texture2D levelMediumNormal;
	public Texture2D levelMediumPushed;
	public Texture2D levelHardNormal;
	public Texture2D levelHardPushed;

	public Texture2D goLevelNormal;
	public Texture2D goLevelPushed;

	public Texture2D goLevelNormalLocked;
	public Texture2D goLevelPushedLocked;

	/// <summary>
	/// Starts as an empty action. UpdatePanelInfo replaces it with the level start and the back
	/// button sets it to null, which is why moveOut's end action checks for null.
	/// </summary>
	private System.Action initLevelAction = () => {};
	
	// Animations related
	private SGFadeAnimation fadeIn;
	private SGFadeAnimation fadeOut;
	private SGMoveAnimation moveIn;
	private SGMoveAnimation moveOut;
	
	private string selectedStage;
	private GameController.DIFFICULT selectedDifficult;
	private string preffKey;
	
	/// <summary>
	/// Turning off useGUILayout lets Unity skip the GUILayout pass in OnGUI for this component.
	/// </summary>
	private void Awake() {
		useGUILayout = false;
	}
	public override void Init() {
		if (!properties.initialized) {
			// Slide animations
			moveIn = (SGMoveAnimation) SGAnimation.GetAnimation(FindChild<SGImage>("0_box_Preview").gameObject, "movein");
			moveOut = (SGMoveAnimation) SGAnimation.GetAnimation(FindChild<SGImage>("0_box_Preview").gameObject, "moveout");
			// Runs when the slide-out finishes. It hides the panel, keeps it from showing until
			// ShowPanel sets canShow again, then starts the level if initLevelAction is still set.
			moveOut.endAnimationAction = () => {
				Hide();
				properties.canShow = false;

				if(initLevelAction != null) {
					initLevelAction();
				}
			};
			
			base.Init();
			
			backButton.OnClickAction = (eventDown, eventUp) => {
				SoundPool.PlaySound("GUI_Back", SoundPool.SoundType.GUI);
				initLevelAction = null;
				HidePanel();
			};
			
			goLevelButton.OnClickAction = (eventDown, eventUp) => {
				SoundPool.PlaySound("GUI_Madera", SoundPool.SoundType.GUI);
				
				// Hard is allowed only once this stage's Medium score is complete. Otherwise a
				// message is shown and the panel stays open.
				GameController.ScoreInfo info = GameController.GetInstance().GetScoreOf(selectedStage, GameController.DIFFICULT.MEDIUM);
				if(selectedDifficult == GameController.DIFFICULT.HARD && !info.complete) {
					CreateNoHardMessage(Lang.getText("NO_HARD_MESSAGE"));
				} else {
					HidePanel();
				}
			};
		}
	}
	
	private void CreateNoHardMessage(string s) {
		GUIMessageData hardMessageData = GUIMessageData.Create(0.6f, 0.8f, false);
		hardMessageData.forceText = s;
		// Start and end positions are set for each of the three layouts the message data supports,
		// and the message moves from initPos to endPos.
		hardMessageData.initPos.guiPosition_IPadFull = new Vector2(330, 1536);
		hardMessageData.initPos.guiPosition_IPhone4s = new Vector2(150, 640);
		hardMessageData.initPos.guiPosition_IPhone5 = new Vector2(250, 640);

		hardMessageData.endPos.guiPosition_IPadFull = new Vector2(330, 850);
		hardMessageData.endPos.guiPosition_IPhone4s = new Vector2(150, 345);
		hardMessageData.endPos.guiPosition_IPhone5 = new Vector2(250, 345);

		TutorialGUIFactory.ShowMessagePanelTutorial(hardMessageData, null, null, null);
	}
	
	/// <summary>
	/// Fills the labels and image, stores the stage's logic name for score lookups and resets the
	/// score view to Medium.
	/// </summary>
	public void UpdatePanelInfo(LevelDetail.LevelDetailInfo levelInfo) {
		// The lambda reads selectedDifficult when it runs rather than now, so a difficulty picked
		// later with the level button is the one used to start the level.
		initLevelAction = () => {LevelController.GetInstance().initTravelingToLevel(levelInfo, selectedDifficult);};

		// Update texts
		this.nameLabel.SetText(Lang.getText(levelInfo.name));
		this.descriptionLabel.SetText(Lang.getText(levelInfo.description));		
		
		// Aux
		selectedStage = levelInfo.logicName;
		
		// Update visuals
		levelImage.SetImageTexture(levelInfo.image);
		
		// Each showing starts at Medium, which also sets selectedDifficult, the level button's
		// textures and its click handler.
		UpdateScores(GameController.DIFFICULT.MEDIUM);
	}

	public void ShowPanel(LevelDetail.LevelDetailInfo levelInfo) {
		this.properties.canShow = true;
		
		this.Show();
		
		UpdatePanelInfo(levelInfo);
		
		// The preview box slides in after the texts and scores have been filled.
		moveIn.PrepareAnimation();
		moveIn.PlayAnimation();
	}
	
	public void HidePanel() {
		moveOut.PrepareAnimation();
		moveOut.PlayAnimation();
	}
	
	/// <summary>
	/// Shows only the completion badge for the given difficulty and hides the other two. Each
	/// badge's canShow flag is set along with its Show or Hide.
	/// </summary>
	private void ActiveCompleteLevel(GameController.DIFFICULT difficult) {
		if(difficult == GameController.DIFFICULT.EASY) {
			completeImageEasy.properties.canShow = true;
			completeImageEasy.Show();

			completeImageMedium.Hide();
			completeImageMedium.properties.canShow = false;

			completeImageHard.Hide();
			completeImageHard.properties.canShow = false;
		} else if(difficult == GameController.DIFFICULT.MEDIUM) {
			completeImageMedium.properties.canShow = true;
			completeImageMedium.Show();

			completeImageEasy.Hide();
			completeImageEasy.properties.canShow = false;

			completeImageHard.Hide();
			completeImageHard.properties.canShow = false;
		} else if(difficult == GameController.DIFFICULT.HARD){
			completeImageHard.properties.canShow = true;
			completeImageHard.Show();

			completeImageEasy.Hide();
			completeImageEasy.properties.canShow = false;

			completeImageMedium.Hide();
			completeImageMedium.properties.canShow = false;
		}
	}
	
	private void DesactivateAllCompleteImage() {
		completeImageEasy.Hide();
		completeImageEasy.properties.canShow = false;

		completeImageMedium.Hide();
		completeImageMedium.properties.canShow = false;

		completeImageHard.Hide();
		completeImageHard.properties.canShow = false;
	}
	
	private void UpdateScores(GameController.DIFFICULT difficult) {
		// The score is stored in LevelController first and read back from there, so
		// LevelController holds the info for the difficulty now shown.
		LevelController.GetInstance().setStageScoreInfo(GameController.GetInstance().GetScoreOf(selectedStage, difficult));
		GameController.ScoreInfo stageScoreInfo = LevelController.GetInstance().getStageScoreInfo();
		
		if(stageScoreInfo.complete) {
			ActiveCompleteLevel(difficult);
		} else {
			DesactivateAllCompleteImage();
		}
		
		
		// Scores
		bestScoreLabel.SetText(Lang.getText("LEVELINFO_BESTSCORE_LABEL") + ": " + stageScoreInfo.bestScore);
		goldCollectedLabel.SetText(Lang.getText("LEVELINFO_GOLDCOLLECTED_LABEL") + ": " + stageScoreInfo.gold);
		// Shows the first stars images and hides the rest. With 3 images and stars = 2, images 0
		// and 1 show and image 2 is hidden.
		for(int c=0; c<starsCollectedImages.Length; c++) {
			if(c < stageScoreInfo.stars) {
				starsCollectedImages[c].properties.canShow = true;
				starsCollectedImages[c].Show();
			} else  {
				starsCollectedImages[c].Hide();
				starsCollectedImages[c].properties.canShow = false;	
			}
		}
		
		// Each case sets selectedDifficult, the level button's textures and a click handler that
		// moves to the next difficulty: Easy to Medium, Medium to Hard, Hard to Easy.
		switch(difficult) {
			case GameController.DIFFICULT.EASY:
				selectedDifficult = GameController.DIFFICULT.EASY;
				
				levelButton.SetImageTexture(levelEasyNormal);
				levelButton.pressedTexture = levelEasyPushed;
				levelButton.OnClickAction = (eventDown, eventUp) => {
					SoundPool.PlaySound("GUI_Metal", SoundPool.SoundType.GUI);
					UpdateScores(GameController.DIFFICULT.MEDIUM);
				};
				goLevelButton.SetImageTexture(goLevelNormal);
				goLevelButton.pressedTexture = goLevelPushed;
				break;
			case GameController.DIFFICULT.MEDIUM:
				
					selectedDifficult = GameController.DIFFICULT.MEDIUM;
					
					levelButton.SetImageTexture(levelMediumNormal);
					levelButton.pressedTexture = levelMediumPushed;
					levelButton.OnClickAction = (eventDown, eventUp) => {
					SoundPool.PlaySound("GUI_Metal", SoundPool.SoundType.GUI);
					UpdateScores(GameController.DIFFICULT.HARD);
					};
					goLevelButton.SetImageTexture(goLevelNormal);
					goLevelButton.pressedTexture = goLevelPushed;
					
				break;
			case GameController.DIFFICULT.HARD:
				selectedDifficult = GameController.DIFFICULT.HARD;
				
				levelButton.SetImageTexture(levelHardNormal);
				levelButton.pressedTexture = levelHardPushed;
				levelButton.OnClickAction = (eventDown, eventUp) => {
					SoundPool.PlaySound("GUI_Metal", SoundPool.SoundType.GUI);
					UpdateScores(GameController.DIFFICULT.EASY);
				};

				// If Medium is incomplete, the go button gets the locked textures. If Medium is
				// complete, it keeps the textures it already had.
				if(!GameController.GetInstance().GetScoreOf(selectedStage, GameController.DIFFICULT.MEDIUM).complete) {
					goLevelButton.SetImageTexture(goLevelNormalLocked);
					goLevelButton.pressedTexture = goLevelPushedLocked;
				}
				break;
		}
	}
}
