/*
 * Runs the chest-opening reward screen as a click-driven state machine: ShowBasicPrizePanel lowers
 * the chest and sets up a dedicated camera, the chest controller reports back through
 * NotifyShowChest, NotifyOpenChest and NotifyHideChest, and each click calls Next, which runs
 * PrizeEvaluation for the current STATE. Each prize in prizesList is walked in a fixed order:
 * quiver slot, health improvement, seven potion kinds, in-game items, then shop items. Steps with
 * nothing to show call Next at once, so empty steps are skipped in the same click. The
 * isInAnimation flag is shared by every step: ShowPrize and the level-up and fade animations set
 * it, their end actions clear it, and Next does nothing while it is set.
 */
using System.Collections.Generic;
using UnityEngine;

public class GamePrizesPanel : SGButton
{
    /// <summary>
    /// Texturas de premios
    /// </summary>
    public Texture2D carcajPrizeTexture;
    /// <summary>
    /// Icon textures and particle effects used by ShowPrize and the click handler;
    /// potionPrizeTextures is read at the potion sub-index, so its order must follow the
    /// Potion.TYPE values.
    /// </summary>
    public Texture2D healthImproveTexture;
    public Texture2D[] potionPrizeTextures;
    public Texture2D avaibleInGameTexture;
    public Texture2D avaibleInShopTexture;
    public ParticleSystem iconBright;
    public ParticleSystem iconShine;
    public ParticleSystem iconShineExplode;

    /// <summary>
    /// A quien le pertenece esta pantalla
    /// </summary>
    private GameGUI mainGuiController;

    /// <summary>
    /// Cofre
    /// </summary>
    private ChestController chestController;

    /// <summary>
    /// Objetos de la escena
    /// </summary>
    public SGObject descriptionBox;
    /// <summary>
    /// Scene objects filled in by ShowPrize and the level-up step; descriptionBox and prizeIcon are
    /// hidden again by HidePanel.
    /// </summary>
    public SGImage prizeIcon;
    public SGLabel prizeName;
    public SGImage avaibleIn;
    public SGImage levelUpPrizeImage;
    public SGLabel levelUpPrizeLevelLabel;
    public SGLabel touchToOpenChestLabel;
    /// <summary>
    /// Animacion de entrada
    /// </summary>
    private SGFadeAnimation fadeInPrizeAnimation;
    /// <summary>
    /// Animacion de movimiento del icono del premio
    /// </summary>
    private SGMoveAnimation movePrizeAnimation;
    /// <summary>
    /// Animacion de salida
    /// </summary>
    private SGFadeAnimation fadeOutPrizeAnimation;
    /// <summary>
    /// Animacion de entrada de la imagen de subida de nivel
    /// </summary>
    private SGFadeAnimation fadeInLevelUpImage;
    /// <summary>
    /// Animacion de salida de la imagen de subida de nivel
    /// </summary>
    private SGFadeAnimation fadeOutLevelUpImage;

    /// <summary>
    /// isInAnimation blocks both clicks and Next; levelUp marks a pending level-up screen and is
    /// cleared once that screen is chosen; alreadyComplete together with levelUp shows the level-up
    /// screen before the first prize instead of between prizes.
    /// </summary>
    private bool isInAnimation;
    private bool levelUp;
    private bool alreadyComplete;

    /// <summary>
    /// Monitor que ordena ocultar este panel
    /// </summary>
    private int hideMonitor;

    /// <summary>
    /// Camara creada para el panel de premios
    /// </summary>
    private GameObject prizesCamera;

    /// <summary>
    /// Estado actual del GUI
    /// </summary>
    private enum STATE { SHOWINGCHEST, CARCAJPRIZE, HEALTH_IMPROVE, POTIONPRIZES, GAMEPRIZES, SHOPPRIZES, LEVELUPSHOW }
    /// <summary>
    /// Step to run on the next call to Next; most cases move it forward before showing anything.
    /// </summary>
    private STATE prizePanelState;
    /// <summary>
    /// Premio actual que se está mostrando
    /// </summary>
    private int currentPrizeIndex;
    /// <summary>
    /// Index inside the current prize: potion kind (0 to 6) in POTIONPRIZES, array position in
    /// GAMEPRIZES and SHOPPRIZES; reset to 0 at each of those transitions.
    /// </summary>
    private int currentSubPrizeIndex;
    /// <summary>
    /// Level number written to levelUpPrizeLevelLabel on the level-up screen.
    /// </summary>
    private int currentLevel;

    /// <summary>
    /// Lista de premios a mostrar
    /// </summary>
    private List<LevelDetail.Prize> prizesList;
    /// <summary>
    /// Entry of prizesList currently being shown, set in the CARCAJPRIZE step and read by every
    /// later step.
    /// </summary>
    private LevelDetail.Prize prize;

    private void Awake()
    {
        //Que no avise, le viene bien que la pantalla se mueva
        this.useGUILayout = false;
    }

    /// <summary>
    /// Inicializa el panel
    /// </summary>
    public override void Init()
    {
        // Setup runs only while properties.initialized is false, so animation callbacks and the
        // click handler are bound once.
        if (!properties.initialized)
        {
            touchToOpenChestLabel.SetText(Lang.getText("GAMEPRIZE_OPENCHEST_LABEL"));

            // The level-up image chains two fades: fade-in end starts the fade-out, and fade-out
            // end hides the image, clears isInAnimation and resumes at CARCAJPRIZE for the current
            // prizesList index.
            fadeInLevelUpImage = (SGFadeAnimation)SGAnimation.GetAnimation(levelUpPrizeImage.gameObject, "showFade");
            fadeOutLevelUpImage = (SGFadeAnimation)SGAnimation.GetAnimation(levelUpPrizeImage.gameObject, "hideFade");
            levelUpPrizeImage.Hide();

            //Animaciones de la imagen de subida de nivel
            fadeInLevelUpImage.endAnimationAction = () =>
            {
                fadeOutLevelUpImage.PrepareAnimation();
                fadeOutLevelUpImage.PlayAnimation();
            };
            fadeOutLevelUpImage.endAnimationAction = () =>
            {
                levelUpPrizeImage.properties.canShow = false;
                levelUpPrizeImage.Hide();
                isInAnimation = false;
                prizePanelState = STATE.CARCAJPRIZE;
                Next();
            };

			//Animación de entrada del panel
			fadeOutPrizeAnimation = (SGFadeAnimation)SGAnimation.GetAnimation(this.gameObject, "hideFade");
			fadeInPrizeAnimation = (SGFadeAnimation)SGAnimation.GetAnimation(this.gameObject, "showFade");

			movePrizeAnimation = (SGMoveAnimation)SGAnimation.GetAnimation(prizeIcon.gameObject, "moveOut");
			//Animación de salida del panel
			fadeOutPrizeAnimation.endAnimationAction = () =>
			{
				chestController.UpChest();
			};
			// The move animation brackets a shown prize: shine starts with it, and at its end the
			// bright effect plays and the button is re-enabled and unlocked, allowing the next
			// click.
			movePrizeAnimation.initAnimationAction = () =>
			{
				iconShine.Play();
			};
			movePrizeAnimation.endAnimationAction = () =>
			{
				iconBright.Play();
				isInAnimation = false;
				SetDisabled(false);
			};
            //Inicia el estado del botón
            base.Init();
            //Añade la acción a ejecutar
            OnClickAction = (eventDown, eventUp) =>
            {
                // Clicks during any animation are ignored; otherwise the button is disabled until
                // the next prize animation finishes, and icon particles are reset.
                if (!isInAnimation)
                {
                    SetDisabled(true);
					iconBright.Clear();
					iconBright.Stop();
					iconShine.Clear();
					iconShine.Stop();
					// The explode effect plays only when a prize icon was on screen, not for the
					// chest prompt or the level-up screen.
					if (prizePanelState != STATE.LEVELUPSHOW && prizePanelState!=STATE.SHOWINGCHEST)
					{
						iconShineExplode.Play();
					}
                    SoundPool.PlaySound("GUI_Opciones", SoundPool.SoundType.NO_REPEAT);
                    Next();
                }
            };
            //Lo oculta hasta que se requiera
            properties.canShow = false;
        }
    }

    /// <summary>
    /// Muestra el panel de premios
    /// </summary>
    public void ShowBasicPrizePanel(GameGUI gui, ChestController chestController, List<LevelDetail.Prize> prizesList, bool levelUp, int currentLevel, bool alreadyComplete)
    {
        // The gui reference is stored only on the call that triggers initialization; later calls
        // keep the first one.
        if (!properties.initialized)
        {
            mainGuiController = gui;
            Init();
        }
        this.currentLevel = currentLevel;
        this.levelUp = levelUp;
        this.alreadyComplete = alreadyComplete;

        this.chestController = chestController;
        // The chest controller gets this panel so it can call the Notify methods; DownChest starts
        // its entry, and clicks stay blocked by isInAnimation until NotifyShowChest clears it.
        chestController.setBasicGui(this);
        chestController.DownChest();
        createCamera();
        
        properties.canShow = true;
        isInAnimation = true;
        SetDisabled(false);
        
        this.prizesList = prizesList;
        prizePanelState = STATE.SHOWINGCHEST;
    }

    public void NotifyHideChest()
    {
        Hide();
        mainGuiController.NotifyEndGamePrizesMessage();
    }

    /// <summary>
    /// Fades out the current prize, then hides icon and description and calls Next, used to reach
    /// the level-up screen between two prizes.
    /// </summary>
    private void HidePanel()
    {
        isInAnimation = true;
		fadeOutPrizeAnimation.endAnimationAction = () =>
		{
			isInAnimation = false;
			prizeIcon.Hide();
			descriptionBox.Hide();
			Next();
		};
		fadeOutPrizeAnimation.PlayAnimation();
    }

	/// <summary>
	/// Fades out after the last prize and raises the chest; NotifyHideChest then closes the panel
	/// and reports to the GUI.
	/// </summary>
	private void HidePanelAndChest()
	{
		isInAnimation = true;
		fadeOutPrizeAnimation.endAnimationAction = () =>
		{
			chestController.UpChest();
		};
		fadeOutPrizeAnimation.PlayAnimation();
	}

    public void Next()
    {
        // Every state change goes through here, so a Next issued while an animation runs is
        // dropped and the state stays where it was set.
        if (!isInAnimation)
            PrizeEvaluation();
    }

    private void PrizeEvaluation()
    {
        switch(prizePanelState)
        { 
            case STATE.SHOWINGCHEST:
                touchToOpenChestLabel.Hide();
                touchToOpenChestLabel.properties.canShow = false;
                // currentPrizeIndex is reset here; the walk through prizes starts when
                // NotifyOpenChest sets CARCAJPRIZE.
                chestController.OpenChest();
                currentPrizeIndex = 0;
                break;
            case STATE.CARCAJPRIZE:
                // With levelUp and alreadyComplete both true, the level-up screen comes first; its
                // fade-out end sets CARCAJPRIZE again, so prize 0 is then shown from its first
                // step.
                if (levelUp && alreadyComplete)
                {
                    prizePanelState = STATE.LEVELUPSHOW;
                    levelUp = false;
                    Next();
                }
                else
                {
                    descriptionBox.Show();
                    prizeIcon.Show();

                    // prizesList must hold an entry at currentPrizeIndex, or this indexing throws.
                    prize = prizesList[currentPrizeIndex];

                    // The state moves on before showing, so the next click continues at health;
                    // with no quiver prize, Next runs the health step at once because
                    // isInAnimation is still false.
                    prizePanelState = STATE.HEALTH_IMPROVE;
                    if (prize.carcajSlotPrize)
                    {
                        ShowPrize(carcajPrizeTexture, "GAMEPRIZE_CARCAJ_LABEL", false);
                    }
                    else
                    {
                        Next();
                    }
                    break;
                }
                break;
            case STATE.HEALTH_IMPROVE:
                if (levelUp && alreadyComplete)
                {
                    prizePanelState = STATE.LEVELUPSHOW;
                    levelUp = false;
                    Next();
                }
                else
                {
                    currentSubPrizeIndex = 0;
                    prizePanelState = STATE.POTIONPRIZES;
                    if (prize.healthImprove)
                    {
                        ShowPrize(healthImproveTexture, "GAMEPRIZE_HEALTH_LABEL", false);
                    }
                    else
                    {
                        Next();
                    }
                    break;
                }
                break;
            case STATE.POTIONPRIZES:
                if (levelUp && alreadyComplete)
                {
                    prizePanelState = STATE.LEVELUPSHOW;
                    levelUp = false;
                    Next();
                }
                else
                {
                    // Sub-indices 0 to 6 each select one potion kind by its Potion.TYPE value; for
                    // example, a prize with zero stamina potions advances the index and recurses
                    // to test the next kind in the same call.
                    if (currentSubPrizeIndex < 7)
                    {
                        switch (currentSubPrizeIndex)
                        {
                            case (int)Potion.TYPE.STAMINA:
                                if (prize.potionStaminaPrize > 0)
                                {
                                    // The potion count is appended after the localized name as a
                                    // suffix.
                                    ShowPrize(potionPrizeTextures[currentSubPrizeIndex], "POTION_SHOP_NAME_STAMINA", "\\nx" + prize.potionStaminaPrize, false);
                                    currentSubPrizeIndex++;
                                }
                                else
                                {
                                    currentSubPrizeIndex++;
                                    Next();
                                }
                                break;
                            case (int)Potion.TYPE.ICE:
                                if (prize.potionIcePrize > 0)
                                {
                                    ShowPrize(potionPrizeTextures[currentSubPrizeIndex], "POTION_SHOP_NAME_ICE", "\\nx" + prize.potionIcePrize, false);
                                    currentSubPrizeIndex++;
                                }
                                else
                                {
                                    currentSubPrizeIndex++;
                                    Next();
                                }
                                break;
                            case (int)Potion.TYPE.FIRE:
                                if (prize.potionFirePrize > 0)
                                {
                                    ShowPrize(potionPrizeTextures[currentSubPrizeIndex], "POTION_SHOP_NAME_FIRE", "\\nx" + prize.potionFirePrize, false);
                                    currentSubPrizeIndex++;
                                }
                                else
                                {
                                    currentSubPrizeIndex++;
                                    Next();
                                }
                                break;
                            case (int)Potion.TYPE.ELECTRIC:
                                if (prize.potionElectricPrize > 0)
                                {
                                    ShowPrize(potionPrizeTextures[currentSubPrizeIndex], "POTION_SHOP_NAME_ELECTRIC", "\\nx" + prize.potionElectricPrize, false);
                                    currentSubPrizeIndex++;
                                }
                                else
                                {
                                    currentSubPrizeIndex++;
                                    Next();
                                }
                                break;
                            case (int)Potion.TYPE.POISON:
                                if (prize.potionPoisonPrize > 0)
                                {
                                    ShowPrize(potionPrizeTextures[currentSubPrizeIndex], "POTION_SHOP_NAME_POISON", "\\nx" + prize.potionPoisonPrize, false);
                                    currentSubPrizeIndex++;
                                }
                                else
                                {
                                    currentSubPrizeIndex++;
                                    Next();
                                }
                                break;
                            case (int)Potion.TYPE.STUN:
                                if (prize.potionStunPrize > 0)
                                {
                                    ShowPrize(potionPrizeTextures[currentSubPrizeIndex], "POTION_SHOP_NAME_STUN", "\\nx" + prize.potionStunPrize, false);
                                    currentSubPrizeIndex++;
                                }
                                else
                                {
                                    currentSubPrizeIndex++;
                                    Next();
                                }
                                break;
                            case (int)Potion.TYPE.EXPLOSIVE:
                                if (prize.potionExplosivePrize > 0)
                                {
                                    ShowPrize(potionPrizeTextures[currentSubPrizeIndex], "POTION_SHOP_NAME_EXPLOSIVE", "\\nx" + prize.potionExplosivePrize, false);
                                    currentSubPrizeIndex++;
                                }
                                else
                                {
                                    currentSubPrizeIndex++;
                                    Next();
                                }
                                break;
                        }
                    }
                    else
                    {
                        // After the seventh kind the sub-index is reused for the in-game item
                        // array.
                        currentSubPrizeIndex = 0;
                        prizePanelState = STATE.GAMEPRIZES;
                        Next();
                    }
                    break;
                }
                break;
            case STATE.GAMEPRIZES:
                if (levelUp && alreadyComplete)
                {
                    prizePanelState = STATE.LEVELUPSHOW;
                    levelUp = false;
                    Next();
                }
                else
                {
                    // Each in-game item is a GameObject whose ObjectGuiInfo component gives the
                    // icon and description key.
                    if (currentSubPrizeIndex < prize.prizesListGame.Length)
                    {
                        ShowPrize(prize.prizesListGame[currentSubPrizeIndex].GetComponent<ObjectGuiInfo>().prizeIcon, GetText(prize.prizesListGame[currentSubPrizeIndex]), false);
                        currentSubPrizeIndex++;
                    }
                    else
                    {
                        currentSubPrizeIndex = 0;
                        prizePanelState = STATE.SHOPPRIZES;
                        Next();
                    }
                    break;
                }
                break;
            case STATE.SHOPPRIZES:
                // Shop items pass true, so the shop availability texture is shown instead of the
                // in-game one.
                if (currentSubPrizeIndex < prize.prizesListShop.Length)
                {
                    ShowPrize(prize.prizesListShop[currentSubPrizeIndex].GetComponent<ObjectGuiInfo>().prizeIcon, GetText(prize.prizesListShop[currentSubPrizeIndex]), true);
                    currentSubPrizeIndex++;
                }
                else
                {
                    // Moving to the next prize: a pending level-up is shown first through
                    // HidePanel, whose fade end calls Next into LEVELUPSHOW; once the last prize
                    // is done the chest is raised instead. Example: two prizes and levelUp true
                    // give prize 0, level-up screen, prize 1, then HidePanelAndChest.
                    currentPrizeIndex++;
					if (currentPrizeIndex < prizesList.Count)
					{
						if (levelUp)
						{
							prizePanelState = STATE.LEVELUPSHOW;
							levelUp = false;
							HidePanel();
						}
						else
						{
							prizePanelState = STATE.CARCAJPRIZE;
							Next();
						}
					}
					else
					{
						HidePanelAndChest();
					}

                }
                break;
            case STATE.LEVELUPSHOW:
                // Sets isInAnimation so clicks wait until the level-up image fade-out end action
                // resumes the walk.
                SoundPool.PlaySound("GUI_ChestLevelUP", SoundPool.SoundType.NO_REPEAT);
                fadeInPrizeAnimation.PlayAnimation();
                levelUpPrizeImage.properties.canShow = true;
                levelUpPrizeImage.Show();
                levelUpPrizeLevelLabel.SetText(currentLevel);
                isInAnimation = true;
                fadeInLevelUpImage.PlayAnimation();
                levelUp = false;

                break;
        }
    }

    public void NotifyShowChest()
    {
        // Re-entering SHOWINGCHEST with isInAnimation cleared lets the first click open the chest.
        prizePanelState = STATE.SHOWINGCHEST;
        isInAnimation = false;
        TutorialController.Instance.SetTutorialState("gameTutorial:level01Tutorial:tutorialStep5");
        //primera vez que se abre un cofre, en Siete Calaveras
        if (!PlayerPrefs.HasKey(GameController.GetInstance().GetSlotGame() +  "_firstPrize"))
        {
            // Only presence of the per-slot key is checked, so the open-chest hint appears once
            // per save slot.
            PlayerPrefs.SetString(GameController.GetInstance().GetSlotGame() + "_firstPrize", string.Empty);
            //mostrar etiqueta
            touchToOpenChestLabel.properties.canShow = true;
            touchToOpenChestLabel.Init();
            touchToOpenChestLabel.Show();
        }
    }

    /// <summary>
    /// Starts the prize walk after the chest has opened.
    /// </summary>
    public void NotifyOpenChest() 
    {
        prizePanelState = STATE.CARCAJPRIZE;
        Next();
    }
    private string GetText(GameObject prize) {
        return prize.GetComponent<ObjectGuiInfo>().objectPrizeDescription;
    }

    /// <summary>
    /// Shorthand for ShowPrize with an empty suffix.
    /// </summary>
    private void ShowPrize(Texture2D icon, string name, bool avaibleInShop) {
        ShowPrize(icon, name, string.Empty, avaibleInShop);
    }

    private void ShowPrize(Texture2D icon, string name, string suffix, bool avaibleInShop)
    {
        SoundPool.PlaySound("GUI_ShowPrize", SoundPool.SoundType.NO_REPEAT);
        // Locks clicks until movePrizeAnimation ends.
        isInAnimation = true;
        fadeInPrizeAnimation.PrepareAnimation();
 
        prizeIcon.SetImageTexture(icon);
		if (avaibleInShop)
		{
			avaibleIn.SetImageTexture(avaibleInShopTexture);
		}
		else
		{
			avaibleIn.SetImageTexture(avaibleInGameTexture);
		}
        prizeName.SetText(Lang.getText(name) + suffix);

        fadeInPrizeAnimation.PrepareAnimation();
        movePrizeAnimation.PrepareAnimation();

        fadeInPrizeAnimation.PlayAnimation();
		movePrizeAnimation.PlayAnimation();
	}

    private void createCamera()
    {
        // Any previous prize camera is destroyed first, so repeated calls keep only one.
        if (prizesCamera != null)
        {
            Destroy(prizesCamera);
        }
        GameObject auxCam = new GameObject("GUI CAM PRIZES");
        prizesCamera = auxCam;
        auxCam.transform.position = transform.position;
        auxCam.AddComponent<Camera>();
        Camera cam = auxCam.GetComponent<Camera>();
        // Copies the GUI camera settings and raises depth by 5 so this camera renders after it, on
        // top.
        cam.CopyFrom(SGObject.sgController.camera);
        cam.depth = SGObject.sgController.camera.depth + 5;
        //Colocar la camara a la distancia inicial de la GUI
        Vector3 position = SGObject.sgController.camera.transform.position + new Vector3(0, 0, -1 * SGObject.sgController.initDistanceToCamera);
        auxCam.transform.position = new Vector3(position.x,
                position.y,
                position.z);
    }
}
