using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class PlayerControllerGUI : MonoBehaviour
{
	//Settings Panel 
	public GameObject optionsPanelPrefab;
	public GameObject achievementsPanelPrefab;
	public GameObject levelInfoPanelPrefab;
	public GameObject creditsPanelPrefab;

	//Play Panel
	public GameObject marketingMenuGUIPrefab;
	
	// prefabs
	public GameObject playerInfoPrefab;
	public GameObject playerMenuPrefab;
	public GameObject playerBackButtonPrefab;
	public GameObject playerMapPrefab;
	public GameObject playerMapSkullPrefab;
	public GameObject playerMapFlagPrefab;
	
	// Game Data
	private GameController gameController;
	private bool firstTimeLoaded = true;

	// scroll y widget
	private SGScroll mapScroll;
	private Dictionary<string, SGImage> mapElements;
	private SGImage lastLevel;

	// controles propios
	private InfoPlayerMenu panelInfo;
	private SGImage panelMenu;
	private SGButton backButton;
	private OptionsPanel optionsPanel;
	private AchievementsPanel achievementsPanel;
	private LevelInfoPanel levelInfoPanel;
	private CreditsPanel creditsPanel;

	// Animations
	private SGMoveAnimation showAnimationMap;
	private SGMoveAnimation showAnimationPanelInfo;
	private SGMoveAnimation showAnimationPanelMenu;
	private SGMoveAnimation showAnimationBackButton;

	private int hideMenusLock = 0;
	private SGMoveAnimation hideAnimationPanelInfo;
	private SGMoveAnimation hideAnimationPanelMenu;
	private SGMoveAnimation hideAnimationBackButton;
	
	private bool initialized = false;

	// Last level flag
	private MapElementButton lastWonLevelFlag;
	private MapElementButton newLevelSkull;
	private SGImage lastWayImage;

	private SGButton buttonShop;
	private SGButton buttonDarkBook;
	private SGButton buttonAchievements;
	private SGButton buttonOptions;
	private GameObject rootLevelGO;
	
	void Awake() {
		base.useGUILayout = false;
	}
	
	public void Init() {
		if(initialized == false) {
			this.gameController = GameController.GetInstance();
			this.LoadLevelInfoPanel();
			this.LoadMenu();
			this.LoadAnimations();
			base.GetComponent<SGImage>().Init();

			initialized = true;
			rootLevelGO = GameObject.Find("Level_0");
		   }
		
		

	}
public const string UPDATE_MAP_PREFFKEY=" UPDATE_MAP";
	public void EnabledMapScroll() {
		if(this.mapScroll.properties.disabled) {
			this.mapScroll.properties.disabled = false;
		}
	}

	private void ClearMapData() {
		foreach(SGImage element in this.mapElements.Values) {				
			if(element.name.Contains("Transition")) {
				element.Hide();
				element.properties.canShow = false;
			}else if(element.name.Contains("Level")) {
				element.DeleteChildren(false);
			}
		}

	}

	private void LoadMap() {
		Hashtable stages = this.gameController.GetStages();
		if( gameController.PlayedLevels==0 && !TutorialController.Instance.IsTutorialCompleted("menuTutorial:menuTutorialStep1")){
			mapScroll.properties.disabled = true;
		}
		
		// The map is rebuilt only when this PlayerPrefs key is present, and the key is deleted
		// first so later UpdateGUI calls reuse the existing flags and skull. Note the leading
		// space in the key string; any writer of the key must use this constant.
		if(PlayerPrefs.HasKey(UPDATE_MAP_PREFFKEY)){
			PlayerPrefs.DeleteKey(UPDATE_MAP_PREFFKEY);
			
			// Hides the path images and removes the flag or skull children before the chain walk
			// recreates them; otherwise flags would pile up on each rebuild.
			ClearMapData();
			LevelDetail.LevelDetailInfo levelInfo = rootLevelGO.GetComponent<LevelDetail>().levelDetailInfo;
			CreateLevelRepresentationInMap(stages, levelInfo);
		}
		
		// Colocamos directamente en el nivel superado correspondiente. Estaticamente deber√≠a estar situado en el ultimo completado
		if(this.firstTimeLoaded == true) {
			// Only the first LoadMap after construction or after the back button recenters the
			// scroll; the back button sets firstTimeLoaded to true again so the next return to the
			// map recenters.
			this.firstTimeLoaded = false;
			float offsetToCenterLevel = this.mapScroll.guiSizes.size.x*0.5f;
			// lastLevel is set by CreateFlag or CreateSkull during map creation. When the update
			// key was absent on the first load it is still null and this line throws.
			SGObject parentOfLevel = this.lastLevel.transform.parent.GetComponent<SGObject>();
			Vector2 newScrollPosition = Vector2.zero;
			// Centers the last flag or skull horizontally: the element's x plus its parent's x
			// gives its map position, and half the scroll width is subtracted. For example, with a
			// level at 300 inside a parent at 200 and a scroll width of 400, the scroll x is
			// -(300+200-200) = -300.
			newScrollPosition.x = -(this.lastLevel.guiPositions.position.x+parentOfLevel.guiPositions.position.x-offsetToCenterLevel);
			this.mapScroll.SetScrollPosition(newScrollPosition);

			AchievementController.GetInstance().CheckAchievements("ACHIEVEMENTS_NAME_APPRENTICE");
			AchievementController.GetInstance().CheckAchievements("ACHIEVEMENTS_NAME_HERO");
			AchievementController.GetInstance().CheckAchievements("ACHIEVEMENTS_NAME_ALIVINGLEGEND");
		}
		// Fijamos el callback que activad√° la aparici√≥n de los banderines en los niveles
		this.showAnimationBackButton.endAnimationAction = new Action(this.BackButtonEndAnimationAction);
		// Preparamos la aparici√≥n de los banderines y la calavera
		if(this.newLevelSkull != null) {
			this.newLevelSkull.fallAnimation.PrepareAnimation();
		}
		
		if(this.lastWonLevelFlag != null) {
			this.lastWonLevelFlag.fallAnimation.PrepareAnimation();
		}
	}
	
	/// <summary>
	/// Walks the level chain from Level_0, following only nextLevels[0]. It places a flag on every
	/// level completed in any difficulty and stops with a skull on the first level that is not
	/// completed. Recursion depth equals the number of completed levels in the chain.
	/// </summary>
	private void CreateLevelRepresentationInMap(Hashtable stages, LevelDetail.LevelDetailInfo levelInfo) {
		if(stages.Contains(levelInfo.logicName)) {
			Hashtable difficults = stages[levelInfo.logicName] as Hashtable;
			bool levelCompleteWithAnyDifficult = false;
			// encontramos al menos una variante del nivel actual jugada y superada
			foreach(DictionaryEntry entry in difficults) {
				Hashtable info = entry.Value as Hashtable;
				// The cast throws if any difficulty entry lacks a boolean "complete" value.
				levelCompleteWithAnyDifficult |= (bool)info["complete"];
			}
			
			if(levelCompleteWithAnyDifficult) {	
				// Creamos la bandera aqu√°, y verificamos si es la ultima para crear la calavera
				this.CreateFlag(levelInfo, stages);
				
				// Lo mas seguro es que este completado encadenado por lo q√∫ podemos obviar la opci√≥n de comprobar
				// cuales son las escenas jugadas, i.e. la primera se comprueba que esta completado y comprobamos si
				// la siguiente tambien ha sido jugada si est√°, avanzamos al llamar a esta funcion de manera recursiva

				GameObject[] nextLevels = levelInfo.nextLevels;
				if(0 < nextLevels.Length) { // Por el momento solo soportamos un puzzle siguiente posible
					LevelDetail.LevelDetailInfo nextLevelInfo = nextLevels[0].GetComponent<LevelDetail>().levelDetailInfo;
					this.CreateLevelRepresentationInMap(stages, nextLevelInfo);
				}
				
			}else { // el nivel y las posibles variantes no se han jugado o no han sido superadas. Creamos la calavera
				this.CreateSkull(levelInfo);
			}
		}else {
			// si ningun nivel de las distintas variantes ha sido jugado, creamos la calavera
			this.CreateSkull(levelInfo);
		}
	}
	
	// Crea la bandera al lado del personaje principal en el nivel
	private void CreateFlag(LevelDetail.LevelDetailInfo levelInfo, Hashtable stages) {
		// Si se cambia el nombre de los niveles en el visual editor, esto habr√° que volverlo a cambiar
		this.lastLevel = this.mapElements[levelInfo.logicName];
		MapElementButton flag = SGUtils.CreateSGObject<MapElementButton>("0_button_completedLevel", this.playerMapFlagPrefab);
		flag.transform.parent = this.lastLevel.transform;
		
		// The "lastWinGame" key is scoped by save slot. It names the level just won, and that
		// level's flag is marked as new so it plays the fall animation.
		string lastWinGameKey = this.gameController.GetSlotGame()+"lastWinGame";
		bool hasWinLastGameString = PlayerPrefs.HasKey(lastWinGameKey);
		bool isTheLastGameWon = PlayerPrefs.GetString(lastWinGameKey).Equals(levelInfo.logicName);
		if(hasWinLastGameString && isTheLastGameWon) {
			this.lastWonLevelFlag = flag;
			this.lastWonLevelFlag.newElement = true;
		}

		// Starts at HARD and falls back through MEDIUM to EASY, so the flag shows the hardest
		// completed difficulty and the stars of that same difficulty.
		GameController.DIFFICULT difficultLevel = this.GetLevelDifficult(levelInfo.logicName, GameController.DIFFICULT.HARD);
		flag.SetFlagDifficult(difficultLevel);
		flag.starsWon = this.GetLevelStars(levelInfo.logicName, difficultLevel);

		if(this.mapElements.ContainsKey(levelInfo.logicName+"Transition")) {
			SGImage lastWayImage = this.mapElements[levelInfo.logicName+"Transition"];
			lastWayImage.properties.canShow = true;
			if(lastWayImage.properties.initialized == false) {
				lastWayImage.Init();
			}
			lastWayImage.Show();
		}

		flag.buttonAction = delegate(SGEvent eventDown, SGEvent eventUp) { // mostrar el panel de informacion
			SoundPool.PlaySound("GUI_Hoja", SoundPool.SoundType.GUI);
			this.ShowLevelInfoPanel(levelInfo);
		};
		flag.Init();
	}
	
	private void CreateSkull(LevelDetail.LevelDetailInfo levelInfoNode) {
		this.lastLevel = this.mapElements[levelInfoNode.logicName];
		MapElementButton skull = SGUtils.CreateSGObject<MapElementButton>("0_button_noCompletedLevel", this.playerMapSkullPrefab);
		skull.transform.parent = this.mapElements[levelInfoNode.logicName].transform;
		
		// h√É¬°cemos flotar a la calavera
		string lastWinGameKey = this.gameController.GetSlotGame()+"lastWinGame";
		bool hasWinLastGameString = PlayerPrefs.HasKey(lastWinGameKey);
		// Any pending last-win key makes the skull new, even if the stored name is another level.
		// The new level's enemies are registered and saved at this point.
		if(hasWinLastGameString) {
			this.newLevelSkull = skull;
			this.newLevelSkull.newElement = true;
			foreach(GameObject ene in levelInfoNode.enemies){
				gameController.addEnemy(ene.GetComponent<EnemyIAController>().type);
			}
			gameController.Persist();//para guardar los enemigos de la historia.
		}
		
		// mostrar el punto siguiente
		if(this.mapElements.ContainsKey(levelInfoNode.logicName+"Transition")) {
			this.lastWayImage = this.mapElements[levelInfoNode.logicName+"Transition"];
			this.lastWayImage.properties.canShow = true;
			if(this.lastWayImage.properties.initialized == false) {
				this.lastWayImage.Init();
			}
			// A new skull keeps its path hidden; BackButtonEndAnimationAction fades the path in
			// after the skull falls.
			if(this.newLevelSkull != skull) {
				this.lastWayImage.Show();
			}else {
				this.lastWayImage.Hide();
				this.lastWayImage.properties.canShow = false;
			}
		}
		
		// Without enough stars the skull gets no button action, so tapping it does nothing.
		if(levelInfoNode.minStarsToPlay <= this.gameController.GetStars()) {
			skull.buttonAction = delegate(SGEvent eventDown, SGEvent eventUp) { // mostrar el panel de informacion
                // Tapping the skull ends the first-play tutorial lock on scrolling that LoadMap
                // sets.
                this.mapScroll.properties.disabled = false;
                TutorialController.Instance.SetNoTutorial();
				SoundPool.PlaySound("GUI_Aceptar", SoundPool.SoundType.GUI);
				if(this.levelInfoPanel == null) {
					this.LoadLevelInfoPanel();
				}
				this.levelInfoPanel.ShowPanel(levelInfoNode);
			};
		}
		skull.Init();
	}
	
	/// <summary>
	/// Invoked by name through Invoke; renaming it silently breaks the delayed call. It
	/// dereferences both fields without null checks, so it needs a flag and a skull still pending.
	/// </summary>
	public void ShowLastFlags() {
        PlayerPrefs.DeleteKey(gameController.GetSlotGame() + "lastWinGame");
		this.lastWonLevelFlag.PlayFallAnimation();
		this.lastWonLevelFlag = null;
		this.newLevelSkull.PlayFallAnimation();
		this.newLevelSkull = null;
	}
	
	private void BackButtonEndAnimationAction() {
		if(this.lastWonLevelFlag != null) {
		   PlayerPrefs.DeleteKey(gameController.GetSlotGame()+"lastWinGame");
		   if(this.newLevelSkull != null) {
			  // When a skull follows, its fall drives the path fade, so the flag's own end
			  // callback is cleared.
			  this.lastWonLevelFlag.endAnimationAction = null; // eliminamos el callback
		   }
		   this.lastWonLevelFlag.PlayFallAnimation();
		   this.lastWonLevelFlag = null;
		   if(this.newLevelSkull != null) {
			  // Simulamos con animaciones de fade que aparece un camino
			  SGFadeAnimation fadeAnimation;
			  this.lastWayImage.properties.canShow = true;
			  this.lastWayImage.Show();
			  // The path is a child of a mask, so its material is updated before the fade
			  // component drives its alpha.
			  this.lastWayImage.UpdateImageMaterial(true); // para ser hijo de una m√°scara
			  fadeAnimation = this.lastWayImage.gameObject.AddComponent<SGFadeAnimation>();
			  fadeAnimation.SetAnimation("ShowF", 0.00f, 0.6f, 0.0f, 1.0f, SGEquations.Ease.EaseInOutQuint);
			  fadeAnimation.PrepareAnimation();
			  // The path fades in only after the skull has landed: the skull falls first and then
			  // the path appears over 0.6 seconds.
			  this.newLevelSkull.endAnimationAction = delegate() {
				fadeAnimation.PlayAnimation();
			  };
			  this.newLevelSkull.PlayFallAnimation();
			  this.newLevelSkull = null;
		  }
		}
 		// lastWonLevelFlag was cleared above whenever it was set, so this branch cannot run after
 		// that block.
 		if(this.lastWonLevelFlag != null) {
			base.Invoke("ShowLastFlags", 0.4f);
		}
	}
	
	/// <summary>
	/// Recursion ends at EASY, which is returned even when no difficulty is complete.
	/// </summary>
	private GameController.DIFFICULT GetLevelDifficult(string levelName, GameController.DIFFICULT difficult) {
		GameController.ScoreInfo info = gameController.GetScoreOf(levelName, difficult);
		if(info.complete) {
			return difficult;
		}
		switch(difficult) {
		case GameController.DIFFICULT.HARD:
			return this.GetLevelDifficult(levelName, GameController.DIFFICULT.MEDIUM);
		case GameController.DIFFICULT.MEDIUM: 
			return this.GetLevelDifficult(levelName, GameController.DIFFICULT.EASY);
		case GameController.DIFFICULT.EASY: 
			return GameController.DIFFICULT.EASY; // no tiene mas sentido que no se cumpla la condici√°n del if
		}
		return GameController.DIFFICULT.EASY;
	}
	
	/// <summary>
	/// Returns 0 when no difficulty is complete; otherwise it returns the stars of the hardest
	/// completed difficulty, which matches GetLevelDifficult.
	/// </summary>
	private int GetLevelStars(string levelName, GameController.DIFFICULT difficult) {
		GameController.ScoreInfo info = gameController.GetScoreOf(levelName, difficult);
		if(info.complete) {
			return info.stars;
		}
		switch(difficult) {
		case GameController.DIFFICULT.HARD:
			return this.GetLevelStars(levelName, GameController.DIFFICULT.MEDIUM);
		case GameController.DIFFICULT.MEDIUM: 
			return this.GetLevelStars(levelName, GameController.DIFFICULT.EASY);
		case GameController.DIFFICULT.EASY: 
			return 0; // no tiene mas sentido que no se cumpla la condici√°n del if
		}
		return 0;
	}
	
	private void LoadOptionsPanel() {
		this.optionsPanel = SGUtils.CreateSGObject<OptionsPanel>("4_box_pauseMenu", this.optionsPanelPrefab);
		this.optionsPanel.transform.parent = this.transform;
		// Panels created before Init are initialized by Init itself; LoadLevelInfoPanel is called
		// from Init before initialized is true, so in that case it skips its own Init call here.
		if(this.initialized) {
			this.optionsPanel.Init();
		}

		this.optionsPanel.Hide();
		this.optionsPanel.properties.canShow = false;

	}
	
	private void LoadAchievementsPanel() {
		this.achievementsPanel = SGUtils.CreateSGObject<AchievementsPanel>("5_box_achievementsMenu", this.achievementsPanelPrefab);
		this.achievementsPanel.transform.parent = this.transform;
		if(this.initialized) {
			this.achievementsPanel.Init();
		}

		this.achievementsPanel.Hide();
		this.achievementsPanel.properties.canShow = false;
	}
	
	private void LoadLevelInfoPanel() {
		this.levelInfoPanel = SGUtils.CreateSGObject<LevelInfoPanel>("6_box_loadLevelInfoMenu", this.levelInfoPanelPrefab);
		this.levelInfoPanel.transform.parent = this.transform;
		if(this.initialized) {
			this.levelInfoPanel.Init();
		}

		this.levelInfoPanel.Hide();
		this.levelInfoPanel.properties.canShow = false;
	}
	
	private void LoadCreditsPanel() {
		this.creditsPanel = SGUtils.CreateSGObject<CreditsPanel>("6_box_creditsMenu", this.creditsPanelPrefab);
		this.creditsPanel.transform.parent = this.transform;
		if(this.initialized) {
			this.creditsPanel.Init();
		}

		this.creditsPanel.Hide();
		this.creditsPanel.properties.canShow = false;
	}
	
	public void ShowCreditsPanel() {
		if(this.creditsPanel == null) {
			LoadCreditsPanel();
		}

		ScreenControllerGUI.GetInstance().StopCurrentMusic();

		this.creditsPanel.ShowPanel();
	}

	public void ShowAchievementsPanel() {
		if(this.achievementsPanel == null) {
			this.LoadAchievementsPanel();
		}
		this.achievementsPanel.ShowPanel();
	}
	
	public void ShowLevelInfoPanel(LevelDetail.LevelDetailInfo infoLevel) {
		if(this.levelInfoPanel == null) {
			this.LoadLevelInfoPanel();
		}
		this.levelInfoPanel.ShowPanel(infoLevel);
	}

	public void ShowOptionsPanel() {
		if(this.optionsPanel == null) {
			this.LoadOptionsPanel();
		}
		// The arguments are passed through to OptionsPanel.Configure, whose meaning is defined
		// there.
		this.optionsPanel.Configure(OptionsPanel.MENUMODE, this, null, null);
		this.optionsPanel.ShowPanel();
	}

	private void LoadMenu() {
		//Cargar prefabs
		this.mapScroll = SGUtils.CreateSGObject<SGScroll>("3_box_Map", this.playerMapPrefab);
		this.panelInfo = SGUtils.CreateSGObject<InfoPlayerMenu>("0_box_Info", this.playerInfoPrefab);
		this.panelMenu = SGUtils.CreateSGObject<SGImage>("1_box_Menu", this.playerMenuPrefab);
		this.backButton = SGUtils.CreateSGObject<SGButton>("2_button_BackButton", this.playerBackButtonPrefab);

		//Localizar botones existentes en hijos de panel menu
		this.buttonShop = this.panelMenu.FindChild<SGButton>("0_button_Shop");
		this.buttonDarkBook = this.panelMenu.FindChild<SGButton>("1_button_Book");
		this.buttonAchievements = this.panelMenu.FindChild<SGButton>("2_button_Achievements");
		this.buttonOptions = this.panelMenu.FindChild<SGButton>("3_button_Options");
 		
		// Enlazar los niveles
		this.mapScroll.transform.parent = this.transform;
		this.mapElements = new Dictionary<string, SGImage>();
		//RECORRE LOS MAP ELEMENTS
		foreach(SGImage element in this.mapScroll.FindChildrensInHierarchy<SGImage>(true)) {
			if(element.name.Contains("MapMenu") == false) {
				this.mapElements.Add(element.name, element);
			}
		}

		this.panelInfo.transform.parent = this.transform;
		this.panelMenu.transform.parent = this.transform;
		
		// Asignar los callbacks
		this.buttonShop.OnClickAction = delegate(SGEvent eventDown, SGEvent eventUp) {
            TutorialController.Instance.SetNoTutorial();
			SoundPool.PlaySound("GUI_Madera", SoundPool.SoundType.GUI);
			this.EnabledMapScroll();
			this.PrepareMenusHide();
			ScreenControllerGUI.GetInstance().UpdateMenuState(ScreenControllerGUI.State.SHOP);
		};
	
		this.buttonDarkBook.OnClickAction = delegate(SGEvent eventDown, SGEvent eventUp) {
			TutorialController.Instance.SetNoTutorial();
			SoundPool.PlaySound("GUI_Madera", SoundPool.SoundType.GUI);
			this.EnabledMapScroll();
			this.PrepareMenusHide();
			ScreenControllerGUI.GetInstance().UpdateMenuState(ScreenControllerGUI.State.BOOKMENU);
		};

		this.buttonAchievements.OnClickAction = delegate(SGEvent eventDown, SGEvent eventUp) {
			TutorialController.Instance.SetNoTutorial();
			SoundPool.PlaySound("GUI_Madera", SoundPool.SoundType.GUI);
			this.ShowAchievementsPanel();
		};

		this.buttonOptions.OnClickAction = delegate(SGEvent eventDown, SGEvent eventUp) {
			TutorialController.Instance.SetNoTutorial();
			SoundPool.PlaySound("GUI_Madera", SoundPool.SoundType.GUI);
			EnabledMapScroll();
			SkullFlurry.LogEnterTo("OptionsMenu");
			this.ShowOptionsPanel();
		};
		
		// Enlazamos el backbutton
		this.backButton.transform.parent = this.transform;
		this.backButton.OnClickAction = delegate(SGEvent eventDown, SGEvent eventUp) {
			TutorialController.Instance.SetNoTutorial();
			SoundPool.PlaySound("GUI_Back", SoundPool.SoundType.GUI);
			this.EnabledMapScroll();
			this.firstTimeLoaded = true;
			// The title-menu switch waits until all three hide animations have finished.
			System.Action endActionBack = delegate() {
				ScreenControllerGUI.GetInstance().UpdateMenuState(ScreenControllerGUI.State.INITMENU);
			};
			this.HideMenus(endActionBack);
		};
	}
	
	private void LoadAnimations() {
		//Busca las animaciones q esten configuradas para los elementos del panel de juego
		this.showAnimationPanelInfo = (SGMoveAnimation)SGAnimation.GetAnimation(this.panelInfo.gameObject, "showAnimation");
		this.hideAnimationPanelInfo = (SGMoveAnimation)SGAnimation.GetAnimation(this.panelInfo.gameObject, "hideAnimation");
		this.showAnimationPanelMenu = (SGMoveAnimation)SGAnimation.GetAnimation(this.panelMenu.gameObject, "showAnimation");
		this.hideAnimationPanelMenu = (SGMoveAnimation)SGAnimation.GetAnimation(this.panelMenu.gameObject, "hideAnimation");		
		this.showAnimationBackButton = (SGMoveAnimation)SGAnimation.GetAnimation(this.backButton.gameObject, "showAnimation");		
		this.hideAnimationBackButton = (SGMoveAnimation)SGAnimation.GetAnimation(this.backButton.gameObject, "hideAnimation");		

	}
	
	public void UpdateGUI() {
		this.LoadMap();
		this.panelInfo.UpdatePlayerInfo();
		
	}
	
	// Ocultamos
	public void Hide() {
		base.GetComponent<SGImage>().Hide();
	}
	
	// Mostramos
	public void Show() {
		base.GetComponent<SGImage>().Show();
	}
	
	//Muestra las animaciones de los elementos del panel
	public void ShowMenus() {
		
		this.showAnimationPanelInfo.PlayAnimation();
		this.showAnimationPanelMenu.PlayAnimation();
		this.showAnimationBackButton.PlayAnimation();
	}
	
	public void HideMenus() {
		
		this.HideMenus(null);
	}
	
	// Ocultamos los menus y ejecutamos la acci√°n de fin cuando finalice el ultimo menu
	public void HideMenus(Action endAction) {
		//Inicia el contador a 3, como el objeto q contabiliza es limitado, cuando se alcanza el limite de objetos el algo-
		//ritmo hara la accion con el ultimo objeto finalizado.
		this.hideMenusLock = 3;

		System.Action commonAction = delegate() {
			// With a null endAction the counter is never decremented. A later call resets it to 3,
			// so an interrupted sequence cannot leave it stale.
			if(endAction != null) {
				this.hideMenusLock--;
				if(this.hideMenusLock == 0) {
					endAction();
				}
			}
		};
		
		// Asignamos la acci√°n com√°n en cada caso a evaluar
		this.hideAnimationPanelInfo.endAnimationAction = commonAction;
		this.hideAnimationPanelMenu.endAnimationAction = commonAction;
		this.hideAnimationBackButton.endAnimationAction = commonAction;
		
		// Reproducimos la animacion completa
		this.hideAnimationPanelInfo.PlayAnimation();
		this.hideAnimationPanelMenu.PlayAnimation();
		this.hideAnimationBackButton.PlayAnimation();
		
	}

	//Prepara las animaciones de ocultacion de los menus
	public void PrepareMenusHide() {
		
		this.hideAnimationPanelInfo.PrepareAnimation();
		this.hideAnimationPanelMenu.PrepareAnimation();
		this.hideAnimationBackButton.PrepareAnimation();
		
	}
	
	public void PrepareMenusShow() {
		// Preparamos la posici√°n y la escala en la que tienen que estar antes de reproducir la animaci√°n. 
		if(this.initialized == true) {
			this.showAnimationPanelInfo.PrepareAnimation();
			this.showAnimationPanelMenu.PrepareAnimation();
			this.showAnimationBackButton.PrepareAnimation();
		}
	}
}
