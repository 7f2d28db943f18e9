using UnityEngine;
using System.Collections;
using System.Collections.Generic;



/**
 * Gestiona la GUI de juego.
 */
public class GameGUI : MonoBehaviour {

	#region GUI_Elements
	public GameObject gameQuiverPrefab;
	public GameObject gameSkillButtonPrefab;
	public GameObject gameBackgroundPrefab;
	public GameObject gameShadowbackgroundPrefab;
	public GameObject gameBackgroundWhitePrefab;
	public GameObject gameBackgroundBlackPrefab;
	public GameObject gamePauseMenuPrefab;
	public GameObject gamePauseButtonPrefab;
	public GameObject gamePlayerInfoPrefab;
	public GameObject gamePotionsPanelPrefab;
	public GameObject gameBannerInfoPrefab;
	public GameObject gameResumeGUIPrefab;
	public GameObject gameMenuContextPrefab;
	public GameObject gamePrizesPrefab;
	public GameObject gamePrizesChestPrefab;
	public GameObject gameOverPrefab;
	public GameObject gameVictoryPrefab;
	public GameObject gameFinalCreditsPrefab;
	public GameObject camFinalBoss;
	
	#endregion

	static public float percCoinHard = 0.6f;
	static public float percCoinMedium = 0.55f;
	static public float percCoinEasy = 0.45f;
	private bool initialized = false;

	public Texture2D blackTexture;
	public Texture2D endTransitionTexture;

	private SGButton resumeGUI;
	private SGImage resumeChestGUI;
	private SGImage resumeWinGUI;
	
	private SGImage bannerInfo;
	private SGImage bannerInfoMessage;

	public Texture2D[] initWavesPanels;
	public Texture2D[] betweenWavesPanels;
	public Texture2D[] endWavesPanels;
	public Texture2D[] gameOverLostLifePanels;
	public Texture2D[] gameOverLostPositionPanels;
	
	public Texture2D staminaNormal;
	public Texture2D staminaTired;

	private SGScroll quiverScroll;
	private SGImage quiverBox;
	private QuiverSlotButton[] quiverList;
	private SGImage staminaBar;
	private SGImage staminaColor;
	private SGImage staminaMarks;
	private SGImage[] staminaMarksList;
	private ParticleSystem staminaInfinityEffect;
	private int staminaCost;
	
	private BoxMenuContext menuContext;
	
	private PlayerInfo playerInfo;
	private BracerSkillButton specialAtackButton;
	private SGButton pauseButton;
	private OptionsPanel pauseMenu;
	private PotionsPanel potionsPanel;
	
	private int initSouls;
	private int winCoins;
	private int stageStars;
	
	private int initLevel = 1;
	
	private GameSlotButton defaultSelected;
	private GameSlotButton lastSelected;
	private StageInfo stageInfo;
	private GameController gameController;
	private LevelController levelController;
	private CharacterIAController characterController;
	
	private GameObject normalChest;

	//paneles de fin de juego
	private GameOverPanel gameOver;
	private GameVictoryPanel gameVictory;
	private CreditsPanelFinal creditsFinal;

	private SGImage backgroundImage;
	private SGImage shadeImage;
	private SGFadeAnimation fadeInBackground;
	
	private SGImage backgroundBlack;
	private SGImage backgroundWhite;
	private SGFadeAnimation fadeInBackgroundWhite;
	private SGFadeAnimation fadeInBackgroundBlack;


	#region Datos_logicos
	
	private bool staminaOnFlag = true;
	
	public static event System.Action OnStaminaOverEvent = delegate {};
	
	private bool endGame;
	
	/**
	 * indica que se ha hecho un cambio de nivel.
	 */
	private bool levelUp;
	/**
	 * Indica por cual nivel se entró
	 */
	private int level;
	private int previousLevel;
	/**
	 * Indica la carga de la barra de stamina.
	 */
	private bool updatingStamina = false;
	/**
	 * Total de puntos de stamina.
	 */
	private float totalStamina = 0;
	/**
	 * Puntos de stamina actuales.
	 */
	private float currentStamina = 0;
	/**
	 * Puntos de stamina finales.
	 */
	private float finalStamina = 0;
	/**
	 * Masaje de tiempo para la animacion de la barra de stamina.
	 */
	private float timerStamina = 0;

	//panel de premios
	private GamePrizesPanel gamePrizes;
	private bool previousStateLevel;
	
	private int levelTipStartRange;
	private int levelTipStopRange;
	#endregion
	
//-------------------------------------------------
// CONSTRUCTOR Y AWAKE/START
//-------------------------------------------------
	void Awake(){
		useGUILayout = false;
 	}
	
	void Start () {
		// Init runs during the loading screen through OnLoading; the loading image is destroyed
		// only when the fade ends.
		LoadingScreen.GetInstance().ShowChangeLevelScreenNotInitFading(
			OnLoading,
			OnLoadingEndFade,
			0,
			9,
			0.5f
			);
	}
	
	void OnLoading() {
		Init();
	}
	
	void OnLoadingEndFade() {
		LoadingScreen.GetInstance().DestroyLoadingImage();
	}
	
	void OnDestroy() {
		gameQuiverPrefab = null;
		gameSkillButtonPrefab = null;
		gameBackgroundPrefab = null;
		gameShadowbackgroundPrefab = null;
		gameBackgroundWhitePrefab = null;
		gameBackgroundBlackPrefab = null;
		gamePauseMenuPrefab = null;
		gamePauseButtonPrefab = null;
		gamePlayerInfoPrefab = null;
		gamePotionsPanelPrefab = null;
		gameBannerInfoPrefab = null;
		gameResumeGUIPrefab = null;
		gameMenuContextPrefab = null;
		gamePrizesPrefab = null;
		gamePrizesChestPrefab = null;
		gameOverPrefab = null;
		gameVictoryPrefab = null;
		gameFinalCreditsPrefab = null;
	
	
	
		//Panel de mensajes en el juego
		initWavesPanels = null;
		betweenWavesPanels = null;
		endWavesPanels = null;
		gameOverLostLifePanels = null;
		gameOverLostPositionPanels = null;
			
	
		//Barrita amarilla
		staminaNormal = null;
		staminaTired = null;
	}
	
	
//-------------------------------------------------
// GUI METHODS
//-------------------------------------------------
	private void LoadImages() {
		int i = 0;
		backgroundImage = SGUtils.CreateSGObject<SGImage>(i++ + "_image_EndGameBackground", gameBackgroundPrefab);
		shadeImage = SGUtils.CreateSGObject<SGImage>(i++ + "_image_ShadeBackground", gameShadowbackgroundPrefab);	
	
		quiverBox = SGUtils.CreateSGObject<SGImage>(i++ + "_box_SceneBag", gameQuiverPrefab);
		staminaColor = quiverBox.FindChild("4_bar_StaminaBar").FindChild<SGImage>("0_image_StaminaValue");
		staminaBar = staminaColor.FindChild<SGImage>("0_image_Background");
		staminaMarks = quiverBox.FindChild("4_bar_StaminaBar").FindChild<SGImage>("1_image_StaminaMarks");
		staminaInfinityEffect = staminaBar.FindChild<SGImage>("0_fx_StaminaMax").GetComponent<ParticleSystem>();
		staminaInfinityEffect.Stop();
		staminaInfinityEffect.Clear();

		specialAtackButton = SGUtils.CreateSGObject<BracerSkillButton>(i++ + "_button_specialButton", gameSkillButtonPrefab);
		
		pauseMenu = SGUtils.CreateSGObject<OptionsPanel>(i++ + "_box_pauseMenu", gamePauseMenuPrefab);		
		pauseButton = SGUtils.CreateSGObject<SGButton>(i++ + "_button_pauseButton", gamePauseButtonPrefab);
		playerInfo = SGUtils.CreateSGObject<PlayerInfo>(i++ + "_box_infoPlayer", gamePlayerInfoPrefab);
		potionsPanel = SGUtils.CreateSGObject<PotionsPanel>(i++ + "_box_potionsPanel", gamePotionsPanelPrefab);
		
		bannerInfo = SGUtils.CreateSGObject<SGImage>(i++ + "_image_infoImage", gameBannerInfoPrefab);
		bannerInfoMessage = bannerInfo.FindChild<SGImage>("0_image_Message");
		
		resumeGUI = SGUtils.CreateSGObject<SGButton>(i++ + "_box_resumeBox", gameResumeGUIPrefab);
		
		menuContext = SGUtils.CreateSGObject<BoxMenuContext>(i++ + "_box_menuContextBox", gameMenuContextPrefab);

		gamePrizes = SGUtils.CreateSGObject<GamePrizesPanel>("PrizesForStage", gamePrizesPrefab);
		
		gameOver = SGUtils.CreateSGObject<GameOverPanel>("GameOverPanel", gameOverPrefab);
		gameVictory = SGUtils.CreateSGObject<GameVictoryPanel>("GameVictoryPanel", gameVictoryPrefab);
		
		if(LevelController.GetInstance().Stage.finalBoss){
			// The credits panel exists only on final-boss stages; other paths check for null or
			// rely on finalBoss.
			creditsFinal = SGUtils.CreateSGObject<CreditsPanelFinal>("PrizesForStage", gameFinalCreditsPrefab);
		}

		backgroundWhite = SGUtils.CreateSGObject<SGImage>("backgroundWhite", gameBackgroundWhitePrefab);
		backgroundBlack = SGUtils.CreateSGObject<SGImage>("backgroundBlack", gameBackgroundBlackPrefab);

		fadeInBackgroundWhite = (SGFadeAnimation) SGAnimation.GetAnimation(backgroundWhite.gameObject, "fadeInBackgroundWhite");
		fadeInBackgroundBlack = (SGFadeAnimation) SGAnimation.GetAnimation(backgroundBlack.gameObject, "fadeInBackgroundBlack");

	}
	/**
	 * Inicializa el GameGUI. Se llama durante la pantalla de carga.
	 */
	public void Init(){
		LoadImages ();
		stageInfo = GameObject.Find("StageInfo").GetComponent<StageInfo>();
		gameController = GameController.GetInstance();
		levelController = LevelController.GetInstance();
		
		int i = 0;
		characterController = (CharacterIAController) FindObjectOfType(typeof(CharacterIAController));
		characterController.gameGUI = this;
			
		backgroundImage.transform.parent = transform;
		shadeImage.transform.parent = transform;
		
		fadeInBackground = (SGFadeAnimation) SGAnimation.GetAnimation(shadeImage.gameObject, "fadein");
		
		i++;
		
		quiverBox.transform.parent = transform;
		quiverScroll = quiverBox.FindChild<SGScroll> ("0_scroll_Items");
		i++;
		
		specialAtackButton.transform.parent = transform;
		i++;
		
		pauseMenu.transform.parent = transform;
		pauseMenu.Configure(OptionsPanel.GAMEMODE, this, 
		() => {
			SoundPool.PauseAllSounds();
			SoundPool.PlaySound("GUI_Pause", SoundPool.SoundType.GUI);
			Time.timeScale = 0;
		},
		() => {
			Time.timeScale = 1;
			SoundPool.UnpauseAllSounds();
		});
		i++;
		
		pauseButton.transform.parent = transform;
		pauseButton.OnClickAction = (eventDown, eventUp) => {
			pauseMenu.ShowPanel();
		};
		i++;
		
		playerInfo.transform.parent = transform;
		playerInfo.SetControllers(characterController, levelController, stageInfo);
		i++;
		
		potionsPanel.transform.parent = transform;
		i++;
		
		
		// initWavesPanels must hold at least 4 textures; ShowInitGamePanelsCoroutine indexes 0 to
		// 3.
		bannerInfoMessage.SetImageTexture(initWavesPanels[0]);
		bannerInfo.transform.parent = transform;
		i++;
		
		resumeGUI.transform.parent = transform;
		i++;

		menuContext.transform.parent = transform;
		
		gameOver.transform.parent = transform;
		gameVictory.transform.parent = transform;
		gameOver.Hide();
		gameVictory.Hide();
		
		backgroundBlack.transform.parent = transform;
		backgroundWhite.transform.parent = transform;
		
		if(creditsFinal != null){
			creditsFinal.transform.parent = transform;
			creditsFinal.Hide();
			creditsFinal.properties.canShow = false;
		}
		
		backgroundBlack.Init ();
		backgroundWhite.Init();
		
		backgroundImage.Init ();
		shadeImage.Init ();
		pauseButton.Init ();
		pauseMenu.Init ();
		specialAtackButton.Init ();
		quiverBox.Init ();
		playerInfo.Init ();
		
		bannerInfo.Init ();
		
		potionsPanel.Init();

		menuContext.Init();
		
		backgroundImage.Hide ();
		shadeImage.Hide ();
		bannerInfo.Hide ();
		pauseMenu.Hide ();
		
		backgroundWhite.Hide();
		backgroundBlack.Hide();
		
		if(creditsFinal != null){
			creditsFinal.transform.parent = transform;
		}
		
		// Quiver slots must be loaded before CreateStaminaMarks reads their arrow costs.
		ReloadQuiverBag();
		
		CreateStaminaMarks();
	
		ReloadPotionsBag();
		
		// Slot 0 always holds the normal arrow, so it is the default selection and stamina marks
		// can be computed from it.
		defaultSelected = quiverList[0];
		defaultSelected.SetAvaible(true);
		lastSelected = quiverList[0];
		lastSelected.SetSelected(true);
		
		UpdateStaminaMarks();
		
		initialized = true;
		
		NotifySoulsUpdated(0, initSouls, initLevel);
		
		endGame = false;
	
		
		if(levelController.GetLevelInfoDetail() != null){
			// Tip ranges are 1-based in the level data and converted to 0-based here.
			levelTipStartRange = (int) levelController.GetLevelInfoDetail().tips.toMainMenuTips.x-1;
			levelTipStopRange = (int) levelController.GetLevelInfoDetail().tips.toMainMenuTips.y-1;
		}
	}

	/**
	 * Oculta la GUI de juego
	 */
	public void Hide(){
		pauseButton.Hide ();
		quiverBox.Hide ();
		playerInfo.Hide ();
		bannerInfo.Hide ();
		specialAtackButton.Hide ();
		potionsPanel.Hide ();
	}
	
	/**
	 * Pone en la cabecera que comienza una ronda
	 */
	public void NotifyStartWaveAdvice(int wave, bool finalWave){
		//si estamos en la última oleada
		if (finalWave){
			StartCoroutine(ShowEndWavesRandomPanels());
		} else {
			StartCoroutine(ShowBetweenWavesRandomPanels());
		}
		playerInfo.UpdateState();
	}
	
	/**
	 * Actualiza la vida en la GUI tras recibir daño.
	 */
	public void NotifyDamage() {
		playerInfo.NotifyQuitLife();
		playerInfo.UpdateState ();
	}
	
	/**
	 * Actualiza la gui cuando el jugador ha recogido más vida.
	 */
	public void NotifyHealthAddition() {
		playerInfo.UpdateLifeGUI ();
	}
	
	/**
	 * Informa que se ha activado una poción.
	 */
	public void NotifyUsedPotion() {
		potionsPanel.NotifyUsedPotion();
	}
	
	/**
	 * Pone en la cabecera la nueva cantidad de alma
	 */	
	public void NotifySoulsUpdated(int sum, int total, int level){
		// Updates that arrive before Init are stored, and Init replays them through the
		// NotifySoulsUpdated call with initSouls.
		if(initialized){
			playerInfo.NotifySoulsChange(total, sum > 0);
			menuContext.NotifySoulsUpdate(total);
		} else {
			this.initSouls = total;
			this.initLevel = level;
		}
	}
	
	/**
	 * Informa del cambio de estamina del personaje.
	 */
	public void NotifyStaminaUpdated(float totalStamina, float currentStamina) {
		if(initialized){
			// On the first report the bar starts full, so it animates down from the total and does
			// not rise from zero.
			if(this.totalStamina == 0) {
				this.currentStamina = totalStamina;
			}
		
			this.totalStamina = totalStamina;
			this.finalStamina = currentStamina;
			this.timerStamina = 0;
			this.updatingStamina = true;
		}
	}
	
	/**
	 * Informa al hud de que la stamina esta off.
	 */
	public void NotifyStaminaOn(bool isOn) {
		staminaOnFlag = isOn;
		
		if(isOn) {
			staminaColor.SetImageTexture(staminaNormal);
		} else {
			OnStaminaOverEvent();
			staminaColor.SetImageTexture(staminaTired);
		}
	}
	
	public void NotifyStaminaInfinity(bool isOn) {
		if(isOn) {
			staminaInfinityEffect.renderer.enabled = true;
			staminaInfinityEffect.Play();
		} else {
			staminaInfinityEffect.Stop();
		}
		
	}
	
	/**
	 * Se llama al controlador cuando un enemigo escapa.
	 */
	public void NotifyLostEnemies() {
		playerInfo.NotifyShieldChange ();
		playerInfo.UpdateState ();
	}
	
	/**
	 * Solicita que notifique a la capa de datos la adquisición de nuevas monedas
	 * para su guardado
	 */
	public void NotifyCoins() {
		playerInfo.NotifyCoinsChange();
	}
	
	/**
	 * Control de la apertura de menus
	 */
	public bool NotifyBaseMenu(BaseElement element){
		return menuContext.ShowMenu(element);
	}
	
	/**
	 * Control del cierre de menus
	 */
	public void NotifyBaseMenuClosed(){
		menuContext.HideMenu();
	}
	
	/**
	 * Informa el evento EnGameArchersEvent.END_GAME_PRIZES
	 */
	public void NotifyEndGamePrizesMessage() {
		
		// Must run after UpdateGameInfo has set previousStateLevel; on a first clear of this level
		// the player goes to the shop instead of the menu.
		if(levelController.getLevelName() == "Level03" && !this.previousStateLevel) {
			BackToShop();
		} else if(stageInfo.finalBoss){
			creditsFinal.Configure(null, 
				() => {
					BackToMenu(false);
				}
			);
			shadeImage.Hide();
			creditsFinal.ShowPanel();
		}else{
			BackToMenu(false);
		}
	}
	
	/**
	 * Actualiza los datos del juego con los datos del nivel
	 */
	private void UpdateGameInfo() {
		previousStateLevel = GameController.GetInstance().IsLevelComplete(levelController.getLevelName());
		winCoins = levelController.GetLevelMoney();
		stageStars = levelController.GetStageStars();
		
		// The bonus is applied only while the stage score is not yet complete. Example: CoinsPrize
		// 100 on medium adds (int)55 = 55 coins.
		if(!levelController.getStageScoreInfo().complete){
			switch(levelController.GetDifficult()){
				case GameController.DIFFICULT.EASY:
					winCoins+= (int)(levelController.GetLevelInfoDetail().CoinsPrize*percCoinEasy);
					break;
				case GameController.DIFFICULT.MEDIUM:
					winCoins+= (int)(levelController.GetLevelInfoDetail().CoinsPrize*percCoinMedium);
					break;
				case GameController.DIFFICULT.HARD:
					winCoins+= (int)(levelController.GetLevelInfoDetail().CoinsPrize*percCoinHard);
					break;
			}
		}

		gameController.SetStageFinished(levelController.GetLevelInfoDetail().logicName, levelController.GetLevelPoints(), stageStars, winCoins, true, levelController.GetDifficult());
		
		// The level prize is granted only on the first completion. previousStateLevel is read
		// before SetStageFinished marks the level complete.
		if(!previousStateLevel) {
			AddAllPrizes(levelController.GetLevelInfoDetail().prize);
		}

		if(this.levelUp){
			// Levels previousLevel+1 to level each grant their prize once. previousLevel and level
			// are set in WinGameCoroutine before this runs.
			for(int i = previousLevel+1; i <= level; i++){
				AddAllPrizes(gameController.GetLevelPrize(i));
			}
		}
						
		gameController.CallPersist();
	}
	
	/**
	 * Informa el evento EnGameArchersEvent.END_GAME_VICTORY
	 */
	public void NotifyEndGameVictoryMessage() {
		 //se calcula si es la primera vez que se gana el nivel.
		bool firtTime = previousStateLevel;
		gameVictory.Hide();
		
		if(!firtTime || levelUp) {
			gamePrizes.transform.parent = transform;
			
			List<LevelDetail.Prize> prizeBags = new List<LevelDetail.Prize>();
			
			//si es la primera vez se suma el cofre
			if(!firtTime) {
				prizeBags.Add (levelController.GetLevelInfoDetail().prize);
			}
			
			//se añaden todos los premios que se merezca pasar de nivel
			if(levelUp){
				for(int i = previousLevel+1; i <= level; i++){
					prizeBags.Add (gameController.GetLevelPrize(i));
				}
			}
			
			// Goes straight to the menu only when the level bag is marked noPrizes and there was
			// no rank-up; otherwise normalChest was created in WinGameCoroutine.
			if(levelController.GetLevelInfoDetail().prize.noPrizes && !levelUp) {
				BackToMenu(false);
			} else {
				gamePrizes.ShowBasicPrizePanel(this, normalChest.GetComponent<ChestController>(), prizeBags, levelUp, level, firtTime);
			}
		
		} else {

			if(stageInfo.finalBoss){
				creditsFinal.Configure(null, 
					() => {
						BackToMenu(false);
					}
				);
				shadeImage.Hide();
				creditsFinal.ShowPanel();
			}else{
				BackToMenu(false);
			}
		}
	}
	
	/**
	 * Informa el evento EnGameArchersEvent.END_GAME_OVER
	 */
	public void NotifyEndGameOverMessage(bool repeat) {

		gameController.SetStageFinished(levelController.GetLevelInfoDetail().logicName, levelController.GetLevelPoints(), levelController.GetStageStars(), levelController.GetLevelMoney(),false, levelController.GetDifficult());
	
		gameController.CallPersist();
		
		//se relanza la escena
		gameOver.Hide();
		if(repeat) {
			BackToMenu(true);
		} else {
			BackToMenu(false);
		}
	}

	//informa que el último nivel del juego ha sido completado
	public void NotifyWinLastLevelGame(){
		// The endGame guard makes sure only the first win or loss notification runs; later calls
		// are ignored.
		if(!endGame) {
			endGame = true;
			SGObject.sgController.lockGUI();
			creditsFinal.Init();		
			WinLastLevelGame();
		}
	}
	//Informa que se ha ganado la partida
	public void NotifyWinGame() {
		if(!endGame) {
			endGame = true;
			SGObject.sgController.lockGUI();
			SkullFlurry.LogPlayedLevel(levelController.GetLevelInfoDetail().logicName, levelController.GetDifficult().ToString(),true);
			StartCoroutine(WinGameCoroutine());
		}
	}
	//informa que el último nivel del juego ha sido perdido
	public void NotifyLostLastLevelGame(){
		if(!endGame) {
			endGame = true;
			SGObject.sgController.lockGUI();
			LostLastLevelGame();
		}
	}
	/**
	 * Informa que se ha perdido la partida
	 */
	public void NotifyLostGame() {
		if(!endGame) {
			endGame = true;
			SGObject.sgController.lockGUI();
			SkullFlurry.LogPlayedLevel(levelController.GetLevelInfoDetail().logicName, levelController.GetDifficult().ToString(),false);
			StartCoroutine(LostGameCoroutine());
		}
	}
	
	/**
 	 * Llama al controlador de juego para solicitar la salida y el recuento de puntos
 	 * con método de salida
 	 */
	public void NotifyQuitGame() {
		SGObject.sgController.lockGUI();
		LoadingScreen.GetInstance().ShowChangeLevelScreen(
			null,
			() => {
				// Restored because the pause menu sets timeScale to 0.
				Time.timeScale = 1f;
				levelController.QuitLevel();
				StartCoroutine(ReleaseKraken());
				gameController.BackToMenu(false);
			},
			levelTipStartRange,
			levelTipStopRange	
		);
	}
	
	/**
 	 * Llama al controlador de juego para relanzar el nivel
 	 */
	public void NotifyResetGame() {
		SGObject.sgController.lockGUI();
		LoadingScreen.GetInstance().ShowChangeLevelScreen(
			null,
			() => {
				Time.timeScale = 1f;
				LevelController.GetInstance().LoadLevel();
			},
			levelTipStartRange,
			levelTipStopRange			
		);
	}

	/// <summary>
	/// Clears the stage, materials and scene roots, then waits for UnloadUnusedAssets before
	/// forcing a GC. The pauses let Destroy finish first.
	/// </summary>
	public IEnumerator ReleaseKraken(){
		
		// liberamos el stage
		LevelController.GetInstance().Stage = null;
		
		// liberamos los materiales
		SGMaterials.ClearMaterials();
		
		// liberamos la escena
		Destroy(characterController.transform.root.gameObject);
		Destroy(stageInfo.gameObject);
		yield return new WaitForSeconds(0.5f);
		AsyncOperation asyncOp = Resources.UnloadUnusedAssets();
		while(!asyncOp.isDone) {
			yield return null;
		}
		yield return new WaitForSeconds(0.5f);
		System.GC.Collect();
		System.GC.WaitForPendingFinalizers();
	}

	private void WinLastLevelGame() {
		backgroundWhite.Show();
		fadeInBackgroundWhite.PrepareAnimation();
		fadeInBackgroundWhite.PlayAnimation();
		fadeInBackgroundWhite.endAnimationAction = () => {
			backgroundBlack.Show();
			fadeInBackgroundBlack.PrepareAnimation();
			fadeInBackgroundBlack.PlayAnimation();
		};

		StartCoroutine(WinGameCoroutine());
	}
	private void LostLastLevelGame() {
		backgroundWhite.Show();
		fadeInBackgroundWhite.PrepareAnimation();
		fadeInBackgroundWhite.PlayAnimation();
		fadeInBackgroundWhite.endAnimationAction = () => {
			backgroundBlack.Show();
			fadeInBackgroundBlack.endAnimationAction = () => {
				StartCoroutine(LostGameCoroutine());
			};
			fadeInBackgroundBlack.PrepareAnimation();
			fadeInBackgroundBlack.PlayAnimation();
		};
	}
	private IEnumerator LostGameCoroutine() {
		
		SGObject.sgController.NoUsePointerOne();
		
		bannerInfo.Show();
		// Health left above zero means the loss came from the lost-position condition, not death,
		// and the panel set is chosen by that.
		if (characterController.GetFinalHealth() > 0){
			bannerInfoMessage.SetImageTexture(gameOverLostPositionPanels[Random.Range(0, gameOverLostPositionPanels.Length)]);
		} else {
			bannerInfoMessage.SetImageTexture(gameOverLostLifePanels[Random.Range(0, gameOverLostLifePanels.Length)]);
		}

		bannerInfoMessage.UpdateSGObject();
		yield return new WaitForSeconds(1.8f);
		
		bannerInfo.Hide();

		yield return new WaitForSeconds(0.2f);
		Time.timeScale = 0;
		SoundPool.StopAllSoundsFading(0.1f);
		Transition(
			() => {
				gameOver.ShowPanel(this, levelController.GetLevelMoney(), gameController.getMoney());
			}
		);


	}
	
	/**
	 * Agrega todas las recompensas de un conjunto.
	 */
	private void AddAllPrizes(LevelDetail.Prize prizeBag){
		//si no se merece botin termina
		if(prizeBag == null) {
			return;
		}
		
		//se recogen los premios de juego
		if(prizeBag.prizesListGame != null) {
			foreach (GameObject prize in prizeBag.prizesListGame) {
				if(prize != null) {
					if(!HasPrize(prize)) {
						//antes de añadir el carcaj se lo tiene que guardar en la tienda
						AddPrize(prize);
					}
				}
			}
		}
		
		//se recogen los premios de la tienda
		if(prizeBag.prizesListShop != null) {
			foreach (GameObject prize in prizeBag.prizesListShop) {
				if(prize != null) {
					if(!HasPrize(prize)) {
						AddAvaiblePrize(prize);
					}
				}
			}
		}

		//se suma el slot del carcaj
		if(prizeBag.carcajSlotPrize) {
			gameController.addCarcajSlot();
		}
		
		//se suma el bonus de vida
		if (prizeBag.healthImprove){
			gameController.AddHealthImprove(prizeBag.health);
		}
		
		//se recogen las pociones obtenidas
		if(prizeBag.potionStaminaPrize > 0) {
			gameController.addPotions(Potion.TYPE.STAMINA, prizeBag.potionStaminaPrize);
		}
		
		if(prizeBag.potionIcePrize > 0) {
			gameController.addPotions(Potion.TYPE.ICE, prizeBag.potionIcePrize);
		}
		
		if(prizeBag.potionFirePrize > 0) {
			gameController.addPotions(Potion.TYPE.FIRE, prizeBag.potionFirePrize);
		}
		
		if(prizeBag.potionElectricPrize > 0) {
			gameController.addPotions(Potion.TYPE.ELECTRIC, prizeBag.potionElectricPrize);
		}
		
		if(prizeBag.potionPoisonPrize > 0) {
			gameController.addPotions(Potion.TYPE.POISON, prizeBag.potionPoisonPrize);
		}
		
		if(prizeBag.potionStunPrize > 0) {
			gameController.addPotions(Potion.TYPE.STUN, prizeBag.potionStunPrize);
		}
		
		if(prizeBag.potionExplosivePrize > 0) {
			gameController.addPotions(Potion.TYPE.EXPLOSIVE, prizeBag.potionExplosivePrize);
		}
	}
	
	/**
	 * Agrega un item a la mochila del héroe.
	 */
	private void AddPrize(GameObject prize) {
		if(prize.GetComponent<Arrow>() != null){
			gameController.addToInventory(prize.GetComponent<Arrow>().getItemType(),prize.GetComponent<Arrow>().getItemGlobalType());
		}
		
		else if(prize.GetComponent<Potion>() != null){
			gameController.addPotions(prize.GetComponent<Potion>().type, 1);
		}
		
		else if(prize.GetComponent<Bow>() != null){
			gameController.addToInventory(prize.GetComponent<Bow>().getItemType(),prize.GetComponent<Bow>().getItemGlobalType());
		}
		
		else if(prize.GetComponent<Bracer>() != null){
			gameController.addToInventory(prize.GetComponent<Bracer>().getItemType(),prize.GetComponent<Bracer>().getItemGlobalType());
		}
		
		else if(prize.GetComponent<Towers>() != null){
			gameController.addTowerToInventory(prize.GetComponent<Towers>().type);
		}
		
		else if(prize.GetComponent<StrategicObject>() != null){
			gameController.addStrategicToInventory(prize.GetComponent<StrategicObject>().type);
		}
	}
	
	/**
	 * Agrega un item a la tienda del juego
	 */
	private void AddAvaiblePrize(GameObject prize) {
		if(prize.GetComponent<Arrow>() != null){
			gameController.addToAvailableInShop(prize.GetComponent<Arrow>().getItemType(),prize.GetComponent<Arrow>().getItemGlobalType());
		}
		else if(prize.GetComponent<Bow>() != null){
			gameController.addToAvailableInShop(prize.GetComponent<Bow>().getItemType(),prize.GetComponent<Bow>().getItemGlobalType());
		}
		else if(prize.GetComponent<Bracer>() != null){
			gameController.addToAvailableInShop(prize.GetComponent<Bracer>().getItemType(),prize.GetComponent<Bracer>().getItemGlobalType());
		}
	}
	
	/**
	 * Indica si se tiene la recompensa en su inventario.
	 */
	private bool HasPrize(GameObject prize) {
		if(prize.GetComponent<Arrow>() != null) {
			return gameController.GetArrows().ContainsKey(prize);
		}
		
		if(prize.GetComponent<Potion>() != null) {
			return false;
		}
		
		if(prize.GetComponent<Bow>() != null) {
			return gameController.GetBows().ContainsKey(prize);
		}
		
		if(prize.GetComponent<Bracer>() != null) {
			return gameController.GetBracers().ContainsKey(prize);
		}
		
		if(prize.GetComponent<Towers>() != null) {
			return gameController.GetTowers().ContainsKey(prize) && gameController.GetTowers()[prize];
		}
		
		if(prize.GetComponent<StrategicObject>() != null) {
			return gameController.GetStrategic().ContainsKey(prize) && gameController.GetStrategic()[prize];
		}
		

		return false;
	}
	
	/**
	 * Vuelve al menu y cambia a partida de previa
	 */
	private void BackToMenu(bool preview) {
		LoadingScreen.GetInstance().ShowChangeLevelScreen(
			null,
			() => {
				StartCoroutine(ReleaseKraken());
				gameController.BackToMenu(preview);
			},
			levelTipStartRange,
			levelTipStopRange
		);
		
	}
	
	/**
	 * Vuelve a la tienda.
	 */
	public void BackToShop() {
		LoadingScreen.GetInstance().ShowChangeLevelScreen(
			null,
			() => {
				//una vez vuelto a la pantalla principal de menú ya se puede poner como completado
				AchievementController.GetInstance().Persist();
				
				ScreenControllerGUI.state = ScreenControllerGUI.State.SHOP;
				
				levelController.Stage = null;
				StartCoroutine(ReleaseKraken());
				Application.LoadLevel("1_MainMenu");
			},
			levelTipStartRange,
			levelTipStopRange
		);
	}
	
	/**
	 * Muestra los mensajes iniciales de las oleadas
	 */
	public void ShowInitGamePanels(){
		StartCoroutine(ShowInitGamePanelsCoroutine());	
	}
	
//-------------------------------------------------
// CORUTINES
//-------------------------------------------------
	/**
	 * Corutina que muestra los mensajes iniciales de la partida 
	 */	
	private IEnumerator ShowInitGamePanelsCoroutine(){
		
		// Waits because Init runs later, during the loading screen.
		while(!initialized){
			yield return new WaitForSeconds(0.5f);
		}
		
		yield return new WaitForSeconds(1f);
		bannerInfo.Show();
		bannerInfoMessage.SetImageTexture(initWavesPanels[0]);
		bannerInfoMessage.UpdateSGObject();
		yield return new WaitForSeconds(1.5f);
		
		bannerInfoMessage.SetImageTexture(initWavesPanels[1]);
		bannerInfoMessage.UpdateSGObject();
		yield return new WaitForSeconds(1.5f);
		
		bannerInfoMessage.SetImageTexture(initWavesPanels[2]);
		bannerInfoMessage.UpdateSGObject();
		yield return new WaitForSeconds(1.5f);
		
		bannerInfoMessage.SetImageTexture(initWavesPanels[3]);
		bannerInfoMessage.UpdateSGObject();
		yield return new WaitForSeconds(0.5f);
		
		bannerInfo.Hide ();
	}

	/**
	 * Corutina que muestra los mensajes random de fin de oleada(salvo la última)
	 */
	private IEnumerator ShowBetweenWavesRandomPanels(){
		// The index is chosen before the delay. Random.Range with int arguments excludes the max
		// value, so the index is always valid for a non-empty array.
		int panelRandomIndex = Random.Range (0, betweenWavesPanels.Length);
		yield return new WaitForSeconds(0.8f);
		
		bannerInfo.Show();
		bannerInfoMessage.SetImageTexture(betweenWavesPanels[panelRandomIndex]);
		bannerInfoMessage.UpdateSGObject();
		yield return new WaitForSeconds(4f);

		bannerInfo.Hide ();
	}
		
	/**
	 * Corutina que muestra los mensajes random de fin de la última oleada
	 */
	private IEnumerator ShowEndWavesRandomPanels(){
		int panelRandomIndex = Random.Range (0, endWavesPanels.Length);
		
		bannerInfo.Show ();
		bannerInfoMessage.SetImageTexture(endWavesPanels[panelRandomIndex]);
		bannerInfoMessage.UpdateSGObject();
		yield return new WaitForSeconds(4f);
		bannerInfo.Hide ();
	}

	/**
	 * Crea el carcaj en base a los elementos actuales del inventario del carcaj.
	 */
	public void ReloadQuiverBag() {
		int numSlots = gameController.getCarcajSlot();
		//mostramos la caja del carcaj
		quiverBox.properties.canShow = true;
		
		//reiniciamos la lista de botones
		gameController.ClearCarcaj();
		// One extra slot for the fixed normal arrow at index 0. Carcaj items are read with index
		// i-1.
		quiverList = new QuiverSlotButton[numSlots + 1];
		
		//todos los casos las flechas por defecto son: 0:normales
		//se muestan los slots disponibles
		for(int i = 0; i < 7; i++) {
			// The scroll holds 7 slot images; those past numSlots+1 are hidden. If numSlots+1 is
			// above 7, the tail of quiverList stays null.
			if(numSlots + 1 > i) {
			SGObject sgObject = quiverScroll.FindChild(i + "_image_SlotImage");
			sgObject.gameObject.SetActive(true);
			sgObject.properties.canShow = true;
				
			QuiverSlotButton slot = sgObject.FindChild<QuiverSlotButton>("0_button_ArrowSlot");
			quiverList[i] = slot;
			
			if(i == 0){
				slot.SetItem(gameController.GetPrefab(PrefabManager.GameElement.ARROW, Item.TYPE.NORMAL_0));
			} else {
				CarcajInventory.CarcajInventoryItem carcajItem = CarcajInventory.Instance.GetItem(i-1);
				//si es vacía hay que ocultar el sgbjetc.
				if(carcajItem.IsEmpty()) {
					slot.SetItem(null);
					slot.properties.canShow = false;
				} else {
					gameController.AddArrowToCarcaj(carcajItem.GetItemGameObject().GetComponent<Arrow>());
					slot.SetItem(carcajItem.GetItemGameObject());
				}
			}
			
			slot.SetAvaible(true);
			
			// Copies the loop index so each closure keeps its own slot index.
			int position = i;
			quiverList[position].OnTouchDownAction = (onDown) => {
				// Switches arrows only on a new, non-empty, available slot. The selection
				// highlight is still refreshed on every touch.
				if (slot != lastSelected && !slot.IsEmpty() && quiverList[position].avaible && lastSelected != quiverList[position]) {
					SoundPool.PlaySound("GUI_Madera", SoundPool.SoundType.GUI);
					slot.slotItemObject.GetComponent<Item>().QuickInventoryAction();
					lastSelected = quiverList[position];
					UpdateStaminaMarks();
				}
				
				for(int j = 0; j < quiverList.Length; j++) {

					quiverList[j].SetSelected(quiverList[j] == lastSelected);
				}

			};
		} else {
			//se ocultan los slots que no hay disponibles
			quiverScroll.FindChild<SGImage>(i + "_image_SlotImage").Hide();
			quiverScroll.FindChild<SGImage>(i + "_image_SlotImage").properties.canShow = false;
		}
		}
		
		quiverScroll.UpdateScrollList();
	}
	
	private void OnArrowSelected(SGEvent onDown) {

	}

	
	/*
 	 * Crea las marcas de control de consumo de stamina en el HUD, de manera que actua
 	 * como punto de control visual de las zonas de consumo de stamina según el arco seleccionado
 	 */
	private void CreateStaminaMarks() {
		
		int carcajSize = 0;
		// Starts at int.MaxValue so any loaded arrow lowers it; slot 0 always holds the normal
		// arrow, so at least one cost is read.
		int minCost = int.MaxValue;
		//recorre todas las flechas disponibles del carcaj inicial
		for(int i = 0; i < quiverList.Length; i++) {
			GameObject itemSlot = quiverList[i].slotItemObject;
			if(itemSlot != null) {
				minCost = System.Math.Min(minCost, itemSlot.GetComponent<Arrow>().staminaCost);
			}
		}
		
		// Number of stamina marks is how many shots of the cheapest loaded arrow fit in a full
		// bar, after the improved-stamina discount. Example: total 100, cheapest cost 30,
		// improvement 5 gives 100 / 25 = 4 marks. If the discount equals the cost, the divisor is
		// zero.
		carcajSize = Mathf.FloorToInt((characterController.GetStaminaLogic().GetTotalStamina() / (minCost - characterController.GetStaminaLogic().GetImprovedStamina())));
	
		staminaMarksList = new SGImage[carcajSize];
		
		//por cada flecha pone una marca de gasto exacto de una flecha en la barra de estamina
		for(int i = 0; i < carcajSize; i++) {
			
			SGImage mark = SGUtils.CreateSGObject<SGImage>(i + "_image_StaminaMark", "Prefabs/GUI/scenes/Game/StaminaMark");
			mark.transform.parent = staminaMarks.transform;
			mark.Init();
			mark.Hide();
			
			staminaMarksList[i] = mark;
		}
		
		updatingStamina = false;
		
		StartCoroutine(StaminaCoroutine());
	}
	
	/*
 	 * Actualiza las marcas de consumo segun el arco seleccionado en el momento
 	 */
	private void UpdateStaminaMarks() {
		
		// Effective cost of one shot of the selected arrow; the same value is compared against
		// current stamina in StaminaCoroutine to switch the bar to tired.
		staminaCost = lastSelected.slotItemObject.GetComponent<Arrow>().staminaCost - characterController.GetStaminaLogic().GetImprovedStamina();
		int totalEnergy = characterController.GetStaminaLogic().GetTotalStamina();
		
		// Pixels per stamina point of the marks area. Example: height 200 and total 100 give 2 px
		// per point.
		float syPercent = staminaMarks.guiSize.y / totalEnergy;
		
		for(int i = 0; i < staminaMarksList.Length; i++) {				
			// A mark is shown only if i+1 shots still fit in the full bar; the rest stay hidden so
			// the count follows the selected arrow.
			if(totalEnergy - staminaCost*(i + 1) >= 0) {
				staminaMarksList[i].properties.canShow = true;
				
				// Marks are placed from the bottom up, one cost step apart, and centred on their
				// own height. Example: height 200, cost 25, 2 px per point, mark height 10: the
				// first mark sits at 200 - 50 - 5 = 145.
				staminaMarksList[i].SetPosition(0, (int) (staminaMarks.guiSize.y - staminaCost * syPercent * (i + 1) 
					- staminaMarksList[i].guiSize.y/2));
				
				staminaMarksList[i].Show();
				staminaMarksList[i].UpdateSGObject();
			} else {
				staminaMarksList[i].Hide();
				staminaMarksList[i].properties.canShow = false;
			}
		}
	}

	/**
	 * Realiza la animación de transición entre la partida y el panel de informe
	 * de fin de partida.
	 */
	private void Transition(System.Action endTransitionAction) {
		// The final-boss stage skips the fade and runs the end action at once.
		if(stageInfo.finalBoss){
			gameController.ReleaseInstantiatedElementsInScene();
			Time.timeScale = 1;
			if(endTransitionAction != null) {
				endTransitionAction();
			}		
		}else{
			shadeImage.Show();
			fadeInBackground.PrepareAnimation();
			fadeInBackground.PlayAnimation();
			fadeInBackground.endAnimationAction = () => {
				gameController.ReleaseInstantiatedElementsInScene();

				Time.timeScale = 1;
				if(endTransitionAction != null) {
					endTransitionAction();
				}			
			};			
		}
		
	}
	/**
	 * Corrutina que se llama al terminar la parlita final de la ganada de partida
	 */
	private IEnumerator WinGameCoroutine() {
		yield return new WaitForSeconds(2.5f);

		// The game is frozen before Transition. Transition restores timeScale 1 before calling the
		// end action.
		Time.timeScale = 0;
		SoundPool.StopAllSoundsFading(0.1f);
		
		Transition(() => {
			int prevPoints = gameController.getPoints();
			int prevLevel = gameController.GetLevel();
			int oldLocalLevel = gameController.GetScoreOf(levelController.GetLevelInfoDetail().logicName, levelController.GetDifficult()).bestScore;
			// Only points above the previous best for this level and difficulty count toward rank.
			int levelPoints = levelController.GetLevelPoints() - oldLocalLevel;
			
			previousLevel = prevLevel;
			
			//se calcula el nuevo nivel del jugador
			int afterLevel = prevLevel;
			
			SGObject.sgController.NoUsePointerOne();
			
			//se calcula cuanto se ha subido de nivel
			float vidaLevel = gameController.GetLevelPercentage ();
			float localLevel = prevLevel + vidaLevel;
			float punts = localLevel;
			
			// With no improvement, afterLevel stays at prevLevel, so levelUp is false.
			if (levelPoints > 0) {
				//se calcula el nuevo número de puntos
				int levelup = prevPoints + levelPoints;
				
				afterLevel = gameController.GetLevel (levelup);
				vidaLevel = gameController.GetLevelPercentage (levelup);
				punts = afterLevel + vidaLevel;
			}
		
			levelUp = prevLevel<afterLevel;
			level = afterLevel;
	
			//si es la primera vez que se pasa el nivel, o se ha subido de Rank cojo el cofre de premios.
			if (!levelController.IsLevelComplete() || levelUp) {
				normalChest = (GameObject)Instantiate(gamePrizesChestPrefab);
			} 
			
			//Todas las dificultades se guardan el mayor porcentaje de monedas obtenido
			int currentMoney = gameController.getMoney ();

			this.UpdateGameInfo();			
			gameVictory.ShowPanel(this, stageStars, this.winCoins, currentMoney, levelController.GetLevelPoints(),oldLocalLevel,localLevel,punts,levelController.GetDifficult());			

			if (stageInfo.IsFirstLevel) {
				TutorialController.Instance.SetTutorialState("gameTutorial:level01Tutorial:tutorialStep4");
			}

			
			if(stageStars < 3) {
				//se pone a la espera el paso por el 3 estrellas.
				TutorialController.Instance.SetTutorialState("gameTutorial:threeStarsStep");
			}
		});
	}
	
	/**
	 * Corutina que se ejecuta constantemente de forma lógica y cambia el valor de la
	 * barra de estamina de manera gradual y ciclica.
	 */
	private IEnumerator StaminaCoroutine() {
		while(true) {
			// The loop never ends; it stops only when this component is destroyed. SGTime is used
			// here instead of a plain WaitForSeconds.
			yield return StartCoroutine(SGTime.WaitForSeconds(0.01f));
			if(updatingStamina && currentStamina != finalStamina) {
				
				timerStamina += Time.deltaTime;
				// The lerp is driven by accumulated time over 0.4 s. Because it starts from the
				// already-moved current value each tick, it eases out and reaches the final value
				// exactly once the ratio is 1 or more.
				currentStamina = Mathf.Lerp(currentStamina, finalStamina, timerStamina/0.4f);
			
				// Shifts the bar down by the fraction of stamina that is missing, so an empty bar
				// is moved its full height.
				staminaBar.SetPosition(0, -(int)(currentStamina/totalStamina * staminaBar.guiSize.y));
				staminaBar.UpdateSGObject();
				
				//check estamina on.
				if(!staminaOnFlag && staminaCost < currentStamina) {
					NotifyStaminaOn(true);
				} else if(staminaOnFlag && staminaCost >= currentStamina) {
					NotifyStaminaOn(false);
				}

				//ya se ha llegado a la estamina total, se para el cambio
				if(currentStamina == finalStamina) {
					timerStamina = 0;
					updatingStamina = false;
				}
			}
		}
	}
	
	/*
	 * añade una flecha al carcaj (el orden es por cercania al 0 de los slots)
	 * es importante porque se puede dar un caso en que no se vean de forma sequencial las flechas
	 * en el caso de que una flecha sea intermedia y se haya usado.
	 * En este caso seria el primer slot vacio sin tener en cuenta las posiciones intermedias.
	 */	
	public void AddArrowToSlot(GameObject arrow) {
		// Fills the first empty slot in order, so an arrow used from the middle leaves a gap that
		// is refilled first.
		for(int i = 0; i < 7; i++) {
			if(gameController.getCarcajSlot()+1 > i) {
				GameSlotButton slot = quiverScroll.FindChild(i + "_image_SlotImage").FindChild<GameSlotButton>("0_button_ArrowSlot");
				
				if(slot.slotItemObject == null) {
					//hay que guardar el mapa de las flechas que lleva el carcaj
					gameController.AddArrowToCarcaj(arrow.GetComponent<Arrow>());	
					slot.properties.canShow = true;
					slot.Show();
					
					slot.SetItem(arrow);
					
					slot.UpdateSGObject();
					
					break;
				}
			}
		}
	}
	
	/*
	 * quita la flecha del slot, y la pone en modo hueco
	 */	
	public void RemoveArrowInSlot(GameObject arrow) {
		// Only the first slot holding this exact arrow object is cleared.
		for(int i = 0; i < 7; i++) {
			if(gameController.getCarcajSlot()+1 > i) {
				GameSlotButton slot = quiverScroll.FindChild(i + "_image_SlotImage").FindChild<GameSlotButton>("0_button_ArrowSlot");
				if(slot.slotItemObject != null && slot.slotItemObject == arrow) {
					//hay que guardar el mapa de las flechas que lleva el carcaj
					gameController.RemoveArrowToCarcaj(arrow.GetComponent<Arrow>());	
					
					slot.SetItem(null);
					slot.Hide();
					slot.properties.canShow = false;
					break;
				}
			}
		}
	}
	
	/*
 	 * gestiona llamar al panel de pociones del juego para que recarge la lista de pociones 
 	 * recien cogidas en este nivel.
 	 */
	public void ReloadPotionsBag() {
		potionsPanel.loadPotionList();
	}

	public void ReloadRecolector() {

	}

}
