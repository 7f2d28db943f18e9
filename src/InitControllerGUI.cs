/*
 * Builds the start menu at runtime. Init creates the logo, start button and games box from
 * prefabs, parents them under this object and fetches each one's "moveIn" animation. AnimateMenu
 * then plays the intro. Pressing the start button plays the games box animation, and when that
 * ends the loading screen is hidden and the GUI is unlocked. Init must run before AnimateMenu,
 * because AnimateMenu uses the animation fields that Init fills.
 */
using UnityEngine;

public class InitControllerGUI : MonoBehaviour {

	public GameObject initLogoPrefab;
	public GameObject initButtonPrefab;
	public GameObject initGamesBoxPrefab;
	
	private SGImage logoImage;
	private SGButton initButton;
	private SGObject gamesBox;
	
	private SGMoveAnimation upAnimation;
	private SGMoveAnimation logoAnimation;
	private SGMoveAnimation initButtonAnimation;
	private bool initialized = false;

	void Awake() {
		useGUILayout = false;

        SkullFlurry.StartSession();
	}
	
	public void Init() {
		if (!initialized) {
			// i numbers the created objects in order, which gives the names "0_image_Logo",
			// "1_button_InitButton" and "2_box_GamesBox".
			int i = 0;
			logoImage = SGUtils.CreateSGObject<SGImage>(
					i++ + "_image_Logo",
					initLogoPrefab
			);

			initButton = SGUtils.CreateSGObject<SGButton>(
					i++ + "_button_InitButton",
					initButtonPrefab
			);
			
			gamesBox = SGUtils.CreateSGObject<SGImage>(
					i++ + "_box_GamesBox",
					initGamesBoxPrefab
			);
			
			logoImage.transform.parent = this.transform;
			logoAnimation = (SGMoveAnimation)SGAnimation.GetAnimation(logoImage.gameObject, "moveIn");
			
			initButton.transform.parent = this.transform;
			initButton.OnClickAction = (eventDown, eventUp) => {
				// Presses are ignored while the box animation is running. upAnimation is read only
				// when the button is clicked, so assigning it further down in Init is enough.
				if( !upAnimation.isPlaying ){
					SGObject.sgController.lockGUI();
                    SoundPool.PlaySound("GUI_Go", SoundPool.SoundType.GUI);
					upAnimation.PlayAnimation();
					initButton.SetDisabled(true);
					initButton.Hide();
				}
			};
			initButtonAnimation = (SGMoveAnimation)SGAnimation.GetAnimation(initButton.gameObject, "moveIn");
			
			gamesBox.transform.parent = this.transform;
			upAnimation = (SGMoveAnimation)SGAnimation.GetAnimation(gamesBox.gameObject, "moveIn");
			// Ends the start sequence: it hides the loading screen and releases the GUI lock taken
			// by the button press.
			upAnimation.endAnimationAction = () => {
				LoadingScreen.GetInstance();

                LoadingScreen.GetInstance().Hide();
				SGObject.sgController.unLockGUI();
			};
			GetComponent<SGImage>().Init();
			initialized = true;
		}
	}
	
	public void AnimateMenu() {
		logoAnimation.PrepareAnimation();
		upAnimation.PrepareAnimation();
		
		logoAnimation.PlayAnimation();
		SGObject.sgController.lockGUI();
		initButtonAnimation.PlayAnimation();
    }

	public void UpdateGUI() {
        UpdateSlots();
	}
	
	public void Hide() {
		GetComponent<SGImage>().Hide();
	}
	
	public void Show() {
		GetComponent<SGImage>().Show();
	}

	private void UpdateSlots() {
		// Refreshes every GameLoadButton that FindObjectsOfType returns from the scene.
		foreach(GameLoadButton g in FindObjectsOfType( typeof( GameLoadButton ) )) {
			g.UpdateSlot();
		}
	}
}
