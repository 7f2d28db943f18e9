// Tests of the level jobs: enter a level, the HUD (GameGUI.Init), aim and shoot, gold
// drops, the bracer skill and drinking or throwing a potion, through the project's
// classes on the engine stand-in. The HUD's views are plain prefab descriptions beside the
// shipped Resources.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using static LevelScene;
using static MenuScene;

public class LevelJobTests : IDisposable
{
	readonly string resourcesPath = EngineHost.ResourcesPath;
	readonly string folder = Path.Combine(Path.GetTempPath(), "leveljobs-" + Guid.NewGuid().ToString("N"));

	public LevelJobTests()
	{
		Open(folder, resourcesPath);
		HudViews();
	}

	public void Dispose()
	{
		Close(folder, resourcesPath);
	}

	// An SG object of the type, placed and sized alike on every device.
	static string Placed(string type, int x, int y, int w, int h, string fields = "")
	{
		string at = "{\"x\":" + x + ",\"y\":" + y + "}", size = "{\"x\":" + w + ",\"y\":" + h + "}";
		return "{\"type\":\"" + type + "\",\"fields\":{\"properties\":{},\"guiPositions\":{\"guiPosition_IPhone4s\":" + at + ",\"guiPosition_IPhone5\":" + at +
			",\"guiPosition_IPadFull\":" + at + "},\"guiSizes\":{\"guiSize_IPhone4s\":" + size + ",\"guiSize_IPhone5\":" + size + ",\"guiSize_IPadFull\":" + size + "}" + fields + "}}";
	}

	/// <summary>
	/// The views that the level scene's GameGUI holds in its inspector, with the children and
	/// fields that GameGUI.LoadImages/Init and the classes it makes look up (art is a blank
	/// placeholder). The stamina marks are the shipped ones.
	/// </summary>
	static void HudViews()
	{
		string textures = Tex("imageTexture") + Tex("pressedTexture") + Tex("selectedTexture") + Tex("disabledTexture");
		string fx = Comp("ParticleSystem");
		Prefab("Views/Hud/Background", Image("Background"));
		Prefab("Views/Hud/Shade", Node("Shade", Sg("SGImage", Tex("imageTexture")) + "," + Anim("SGFadeAnimation", "fadein")));
		Prefab("Views/Hud/White", Node("White", Sg("SGImage", Tex("imageTexture")) + "," + Anim("SGFadeAnimation", "fadeInBackgroundWhite")));
		Prefab("Views/Hud/Black", Node("Black", Sg("SGImage", Tex("imageTexture")) + "," + Anim("SGFadeAnimation", "fadeInBackgroundBlack")));
		string[] slots = Enumerable.Range(0, 7).Select(i => Image(i + "_image_SlotImage", Node("0_button_ArrowSlot", Sg("QuiverSlotButton", textures + ",\"selectable\":true")))).ToArray();
		Prefab("Views/Hud/Quiver", Image("Quiver", Node("0_scroll_Items", Sg("SGScroll"), slots),
			Image("4_bar_StaminaBar",
				Image("0_image_StaminaValue", Image("0_image_Background", Node("0_fx_StaminaMax", Sg("SGImage", Tex("imageTexture")) + "," + fx))),
				Node("1_image_StaminaMarks", Placed("SGImage", 0, 0, 24, 200)))));
		Prefab("Views/Hud/Skill", Node("Skill", Sg("BracerSkillButton", textures), Image("1_image_Background"), Image("0_image_LoadBar")));
		string box = "0_box_Options/";
		Prefab("Views/Hud/PauseMenu", Node("PauseMenu", Sg("OptionsPanel", Tex("imageTexture") + Ref("shadowImage", "Shadow") +
				Ref("musicVolumeLabel", box + "Music") + Ref("musicVolumeButton", box + "MusicBar") + Ref("musicVolumeSlider", box + "MusicBar/Knob") +
				Ref("effectsVolumeLabel", box + "Effects") + Ref("effectsVolumeButton", box + "EffectsBar") + Ref("effectsVolumeSlider", box + "EffectsBar/Knob") +
				Ref("vibrationLabel", box + "Vibration") + Ref("vibrationButtonYes", box + "Yes") + Ref("vibrationButtonNo", box + "No") + Ref("backButton", box + "Back") +
				Ref("resumeButton", box + "Resume") + Ref("quitButton", box + "Quit") + Ref("restartButton", box + "Restart") + Ref("creditsButton", box + "Credits")),
			Node("Shadow", Sg("SGImage", Tex("imageTexture")) + Fades("fadein", "fadeout")),
			Node("0_box_Options", Sg("SGImage", Tex("imageTexture")) + Moves("movein", "moveout"),
				Label("Music"), Button("MusicBar", "", Image("Knob")), Label("Effects"), Button("EffectsBar", "", Image("Knob")), Label("Vibration"),
				Button("Yes"), Button("No"), Button("Back"), Button("Resume"), Button("Quit"), Button("Restart"), Button("Credits"))));
		Prefab("Views/Hud/PauseButton", Node("PauseButton", Placed("SGButton", 10, 10, 64, 64, textures)));
		Prefab("Views/Hud/PlayerInfo", Node("PlayerInfo", Sg("PlayerInfo", Tex("imageTexture") + Ref("ectoPlasmLabel", "Souls") + Ref("lifeLabel", "Life") +
				Ref("enemysLabel", "Enemies") + Ref("wavesLabel", "Waves") + Ref("coinsLabel", "Coins") + Ref("enemyPassedImage", "Passed") +
				Tex("enemyPassedCompleteTexture") + Tex("enemyPassedMediumTexture") + Tex("enemyPassedLimitTexture") +
				Ref("ectoplasmUpEffect", "SoulsFx") + Ref("coinsUpEffect", "CoinsFx") + Ref("shieldEffect", "ShieldFx") + Ref("lifeEffect", "LifeFx")),
			Label("Souls"), Label("Life"), Label("Enemies"), Label("Waves"), Label("Coins"), Image("Passed"),
			Node("SoulsFx", fx, Node("Counter", "")), Node("CoinsFx", fx), Node("ShieldFx", fx), Node("LifeFx", fx)));
		// One button a potion kind.
		string[] potions = Enumerable.Range(0, 7).Select(i => Node(i + "_item_bagItem", Sg("GamePotionButton", textures), Label("1_label_quantity"))).ToArray();
		Prefab("Views/Hud/Potions", Node("Potions", Sg("PotionsPanel", Tex("imageTexture")) + Moves("showM", "hideM"),
			Node("0_scroll_Items", Sg("SGScroll"), potions), Button("1_button_ShowPotions"), Button("2_button_HidePotions")));
		Prefab("Views/Hud/Banner", Image("Banner", Image("0_image_Message")));
		Prefab("Views/Hud/Resume", Button("Resume"));
		Prefab("Views/Hud/Menu", Image("Menu"));
		Prefab("Views/Hud/MenuContext", Node("MenuContext", Sg("BoxMenuContext", Tex("imageTexture") + Asset("newTowerMenuPrefab", "Views/Hud/Menu") +
			Asset("updateTowerMenuPrefab", "Views/Hud/Menu") + Asset("deleteTowerMenuPrefab", "Views/Hud/Menu") + Asset("newStrategicMenuPrefab", "Views/Hud/Menu") +
			Asset("deleteStrategicMenuPrefab", "Views/Hud/Menu"))));
		Prefab("Views/Hud/Prizes", Node("Prizes", Sg("GamePrizesPanel", Tex("imageTexture"))));
		Prefab("Views/Hud/GameOver", Node("GameOver", Sg("GameOverPanel", Tex("imageTexture"))));
		Prefab("Views/Hud/Victory", Node("Victory", Sg("GameVictoryPanel", Tex("imageTexture"))));
	}

	/// <summary>
	/// What scene "Cap01_Level05" holds: the GUI controller with the level's GameGUI and its
	/// views, the souls and stamina of "Collector", "PoolFX", "PointCartelPool", "CounterFXEffect",
	/// "StageInfo" with one path and one wave of enemies at the seconds given (by default one late
	/// enemy), the archer's spot, the archer and the input controller. The boot's prefab registry
	/// is made if the test has none. With hudUp it runs the first frames until the HUD is up.
	/// </summary>
	static CharacterIAController LevelScene(bool hudUp = true, params float[] enemiesAt)
	{
		if (PrefabManager.Instance == null) {
			Registry();
		}
		Assets = new GameObject("Assets");
		Assets.SetActive(false);

		// The GUI comes first: it reads the frame's touches before the input controller does. Its
		// controller's backdrop, named so, hands a tap through a locked GUI on to the level.
		GameObject sg = new GameObject("GameGUI");
		sg.SetActive(false);
		SGObject.sgController = sg.AddComponent<SGController>();
		GameGUI gui = sg.AddComponent<GameGUI>();
		Func<string, GameObject> view = name => (GameObject)Resources.Load("Views/Hud/" + name);
		gui.gameBackgroundPrefab = view("Background");
		gui.gameShadowbackgroundPrefab = view("Shade");
		gui.gameBackgroundWhitePrefab = view("White");
		gui.gameBackgroundBlackPrefab = view("Black");
		gui.gameQuiverPrefab = view("Quiver");
		gui.gameSkillButtonPrefab = view("Skill");
		gui.gamePauseMenuPrefab = view("PauseMenu");
		gui.gamePauseButtonPrefab = view("PauseButton");
		gui.gamePlayerInfoPrefab = view("PlayerInfo");
		gui.gamePotionsPanelPrefab = view("Potions");
		gui.gameBannerInfoPrefab = view("Banner");
		gui.gameResumeGUIPrefab = view("Resume");
		gui.gameMenuContextPrefab = view("MenuContext");
		gui.gamePrizesPrefab = view("Prizes");
		gui.gameOverPrefab = view("GameOver");
		gui.gameVictoryPrefab = view("Victory");
		Texture2D art = new Texture2D(4, 4);
		gui.initWavesPanels = new[] { art, art, art, art };
		gui.betweenWavesPanels = gui.endWavesPanels = gui.gameOverLostLifePanels = gui.gameOverLostPositionPanels = new[] { art };
		gui.staminaNormal = gui.staminaTired = gui.blackTexture = gui.endTransitionTexture = art;
		sg.SetActive(true);

		GameObject collector = new GameObject("Collector");
		collector.AddComponent<Collector>();
		collector.AddComponent<StaminaLogic>();
		GameObject pool = new GameObject("PoolFX");
		pool.SetActive(false);
		Child(pool, "cache");
		pool.AddComponent<PoolFX>().effectList = Enum.GetNames(typeof(PoolFX.FX_TYPE)).Select(fx => Particles(Assets, fx).gameObject).ToArray();
		pool.SetActive(true);
		new GameObject("PointCartelPool");
		CounterFXEffect counter = Make<CounterFXEffect>("CounterFXEffect");
		counter.effectPrefab = Enum.GetNames(typeof(CounterFXEffect.TYPE)).Select(fx => Particles(Assets, fx).gameObject).ToArray();
		counter.timeEffectList = new[] { 0.3f, 0.3f, 0.3f };
		counter.gameObject.SetActive(true);

		GameObject path = WayPath("Path", new float[] { 20, 40 }, new[] { EnemyIAController.ENEMY_STATE.MOVING_IN_LINE, EnemyIAController.ENEMY_STATE.FINISH_PATH });
		GameObject enemy = EnemyPrefab("Medieval", 10, 1);
		GameObject stageGO = new GameObject("StageInfo");
		stageGO.SetActive(false);
		StageInfo stage = stageGO.AddComponent<StageInfo>();
		stage.paths = new List<GameObject> { path };
		StageInfo.Group group = new StageInfo.Group();
		group.pairsGroup = (enemiesAt.Length > 0 ? enemiesAt : new[] { 100f }).Select(at => new StageInfo.PairGroup { enemy = enemy, seconds = at }).ToList();
		stage.groups = new List<StageInfo.Group> { group };
		StageInfo.Wave wave = new StageInfo.Wave();
		wave.pathIndex = new int[] { 0 };
		wave.groupIndex = new int[] { 0 };
		wave.time = 1f;
		stage.waves = new List<StageInfo.Wave> { wave };
		stageGO.SetActive(true);

		GameObject spot = new GameObject("CharacterPos");
		Child(spot, "iPhonePos").transform.localPosition = new Vector3(0, 1, 0);
		Child(spot, "iPadPos").transform.localPosition = new Vector3(0, 1, 0);

		// The archer's first arrow is the shipped plain arrow.
		GameObject arrow = (GameObject)Resources.Load("Prefabs/Items/Arrows/NormalArrow");

		GameObject go = new GameObject("Character");
		go.SetActive(false);
		GameObject model = Child(go, "Model");
		model.AddComponent<Animation>();
		model.AddComponent<AnimationEventController>();
		GameObject eye = Child(go, "MainCamera");
		eye.tag = "MainCamera";
		eye.AddComponent<Camera>();
		eye.AddComponent<CameraFX>();
		CharacterIAController archer = go.AddComponent<CharacterIAController>();
		go.AddComponent<CharacterAnimationController>();
		archer.moveBowDelimeter = new CharacterIAController.MoveDelimeter();
		archer.bowParent = Child(go, "Bows").transform;
		Child(archer.bowParent.gameObject, "BoneBow").AddComponent<Animation>();
		archer.bracerLeftParent = Child(go, "BracersLeft").transform;
		archer.bracerRightParent = Child(go, "BracersRight").transform;
		archer.potionHealthParent = Child(go, "HealthPotion").transform;
		archer.potionHealthStoppleParent = Child(go, "HealthPotionStopple").transform;
		archer.potionsDamageParent = Child(go, "DamagePotions").transform;
		archer.instantArrowParent = Child(go, "ArrowParent");
		archer.arrow = arrow;
		archer.timeTense = 1f;
		archer.timeToWait = 10f;
		archer.bracerSkillFX = new ParticleSystem[0];
		go.SetActive(true);

		new GameObject("InputController").AddComponent<InputController>();
		if (hudUp) {
			HudUp();
		}
		return archer;
	}

	// Runs the level's frames, with real time for the GUI's clock, until GameGUI.Init has run under
	// the loading screen (its initialized set) and the loading screen has gone.
	static void HudUp()
	{
		GameGUI gui = (GameGUI)UnityEngine.Object.FindObjectOfType(typeof(GameGUI));
		FieldInfo initialized = typeof(GameGUI).GetField("initialized", BindingFlags.NonPublic | BindingFlags.Instance);
		MenuScene.RunUntil(() => (bool)initialized.GetValue(gui) && !LoadingScreen.GetInstance().gameObject.activeSelf, 5f);
	}

	// The prefab registry as the boot leaves it: the shipped prefabs of the boot's loaders, kept
	// across scenes as InitScene keeps them.
	static PrefabManager Registry()
	{
		MenuScene.LoadPrefabs(true);
		return PrefabManager.Instance;
	}

	// A live enemy of health 100 standing at the point, off any path.
	static EnemyIAController Target(Vector3 at)
	{
		GameObject go = (GameObject)UnityEngine.Object.Instantiate(EnemyPrefab("Medieval", 100, 0), at, Quaternion.identity);
		return go.GetComponent<EnemyIAController>();
	}

	// A game in slot 1 holding the potions (set straight, as a loaded save would, without the
	// achievement a purchase checks).
	static GameController GameWith(Potion.TYPE potion, int count)
	{
		EngineHost.DataPath = Path.Combine(Path.GetTempPath(), "leveljobs-" + Guid.NewGuid().ToString("N"));
		PersistenceManager.ResetPersistenceManager();
		GameController game = GameController.GetInstance();
		game.NewGame("Game1", 1);
		((Dictionary<Potion.TYPE, int>)typeof(GameController).GetField("potions", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(game))[potion] = count;
		return game;
	}

	// The potions drawer GameGUI made from its view, opened by a first touch on the potion's button
	// (its slide runs on the GUI's real-time clock). Returns that button.
	static GamePotionButton OpenPotionsDrawer(CharacterIAController archer, GameObject potion)
	{
		PotionsPanel panel = Find<PotionsPanel>(archer.gameGUI, "7_box_potionsPanel");
		GamePotionButton button = panel.GetComponentsInChildren<GamePotionButton>(true).First(b => b.slotItemObject == potion);
		button.OnClickAction(null, null);
		PlayOut(SGAnimation.GetAnimation(panel.gameObject, "showM"));
		return button;
	}

	// Runs frames, with real time passing for the GUI's clock, until the GUI animation ends (the
	// GUI is locked while it plays).
	static void PlayOut(SGAnimation animation)
	{
		for (int i = 0; i < 200 && animation.IsPlaying(); i++) {
			System.Threading.Thread.Sleep(10);
			EngineHost.Frame(Dt);
		}
	}

	[Fact]
	public void EnteringALevelLoadsItsSceneArmsTheArcherWithTheDefaultBowAndBracerAndBuildsWaveZero()
	{
		Travel(10);
		new GameObject("CoroutineController").AddComponent<CoroutineController>();
		PrefabManager registry = Registry();
		List<string> scenes = new List<string>();
		CharacterIAController archer = null;
		EngineHost.LoadLevelHook = name => {
			scenes.Add(name);
			archer = LevelScene(false);
		};

		LevelController.GetInstance().LoadLevel();
		EngineHost.Frames(3, Dt);

		Assert.Equal(new[] { "Cap01_Level05" }, scenes.ToArray());
		// No bow or bracer chosen: the registry's bone bow and hard leather bracer.
		Assert.Same(registry.GetPrefabItem(PrefabManager.GameElement.BOW, Item.TYPE.BONE_BOW), archer.bow);
		Assert.Same(registry.GetPrefabItem(PrefabManager.GameElement.BRACER, Item.TYPE.HARD_LEATHER_BRACER), archer.bracer);
		Assert.Equal(3f, archer.armor);
		Assert.Equal(Item.TYPE.HARD_LEATHER_BRACER, archer.bracerInstance.GetComponent<Bracer>().type);
		Assert.Equal(new Vector3(0, 1, 0), archer.transform.position);
		Assert.Same(archer.instantArrowParent.transform, archer.instantArrow.transform.parent);

		// Wave 0 is built: its enemy waits, inactive, at the path's start.
		StageInfo stage = LevelController.GetInstance().Stage;
		Assert.NotNull(stage);
		GameObject enemy = Assert.Single(stage.waves[0].enemies);
		Assert.False(enemy.activeSelf);
		Assert.Equal(1, stage.totalEnemy);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void ALevelsHudInitsUnderTheLoadingScreenAndATouchOnItsPauseButtonPausesTheGame()
	{
		Travel(10);
		// The scene runs until its GUI's Init has run and the loading screen has gone.
		CharacterIAController archer = LevelScene();
		GameGUI gui = archer.gameGUI;

		// The quiver's default slot holds the normal arrow, chosen; the stamina bar has a mark a
		// shot of it (100 / 5), of the shipped StaminaMark; the potions bag shows the health potion.
		QuiverSlotButton slot = Find<QuiverSlotButton>(gui, "0_button_ArrowSlot");
		Assert.Same(PrefabManager.Instance.GetPrefabItem(PrefabManager.GameElement.ARROW, Item.TYPE.NORMAL_0), slot.slotItemObject);
		Assert.True(slot.selected && slot.gameObject.activeSelf);
		SGImage[] marks = gui.GetComponentsInChildren<SGImage>(true).Where(m => m.name.EndsWith("_image_StaminaMark")).ToArray();
		Assert.Equal(20, marks.Length);
		Assert.All(marks, m => Assert.True(m.gameObject.activeSelf && m.guiSize.y > 0));
		Assert.Same(PrefabManager.Instance.GetPrefabPotion(Potion.TYPE.HEALTH), Find<GamePotionButton>(gui, "0_item_bagItem").slotItemObject);
		Assert.False(LoadingScreen.GetInstance().gameObject.activeSelf);

		// A touch on the pause button reaches the GUI, not the archer: the game stops under the menu.
		Vector2 at = Find<SGButton>(gui, "5_button_pauseButton").CenterAbsolute;
		EngineHost.SetTouches(new Touch(0, at, TouchPhase.Began));
		EngineHost.Frame(Dt);
		EngineHost.SetTouches(new Touch(0, at, TouchPhase.Ended));
		EngineHost.Frame(Dt);
		Assert.True(Find<OptionsPanel>(gui, "4_box_pauseMenu").gameObject.activeSelf);
		Assert.Equal(0f, Time.timeScale);
		Assert.NotEqual(CharacterIAController.CHARACTER_STATE.TENSE_WITH_THROW, archer.state);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void AKilledEnemysGoldChestDropsAndATapOnItCollectsItsCoins()
	{
		Travel(10);
		PlayerPrefs.SetInt(ValuesManager.PERCENTAGEDROP_PREFIX + "HARD", 100);
		// One enemy at once, one late (the level goes on).
		CharacterIAController archer = LevelScene(true, 0f, 100f);
		GameObject ground = new GameObject("Terrain");
		ground.layer = LayerMask.NameToLayer("PotionTerrain");
		Box(ground, new Vector3(0, -0.6f, 20), new Vector3(20, 1, 40), true);
		StageInfo stage = LevelController.GetInstance().Stage;
		global::LevelScene.RunUntil(() => stage.waves[0].enemies[0].activeSelf, 1f);
		EnemyIAController enemy = Released(stage, 0, 0);
		enemy.GetComponent<EnemyInfo>().drop.gold = 30;
		Vector3 at = enemy.transform.position;

		Damage kill = new Damage();
		kill.damage = 50;
		enemy.damageEnemy(kill);
		// The shipped chest drops where the enemy fell, bounces on the ground and rests.
		GameObject chest = GameObject.Find("GoldChest(Clone)");
		Assert.Equal(at, chest.transform.position);
		Assert.Equal("GoldChestDrop", chest.GetComponent<AudioSource>().clip.name);
		global::LevelScene.RunUntil(() => chest.rigidbody.isKinematic, 6f);
		Assert.True(chest.rigidbody.isKinematic);
		Assert.InRange(chest.transform.position.y, -0.5f, 0f);

		// A tap on it collects its coins into the level's and the HUD's count.
		Vector3 tap = Camera.main.WorldToScreenPoint(chest.transform.position + new Vector3(0, 0.3f, 0));
		EngineHost.SetTouches(new Touch(0, tap, TouchPhase.Began));
		EngineHost.Frame(Dt);
		EngineHost.SetTouches(new Touch(0, tap, TouchPhase.Ended));
		EngineHost.Frame(Dt);
		EngineHost.SetTouches();
		Assert.Equal(30, stage.stageMoney);
		Assert.Equal("30", Find<SGLabel>(archer.gameGUI, "Coins").text);
		Assert.Equal("GoldChestCollect", chest.GetComponent<AudioSource>().clip.name);
		global::LevelScene.RunUntil(() => !chest.activeSelf, 1f);
		Assert.False(chest.activeSelf);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void ATouchHeldAndReleasedThrowsTheArrowForItsStaminaAndItDamagesTheEnemyItHits()
	{
		Travel(10);
		CharacterIAController archer = LevelScene();
		StaminaLogic stamina = GameObject.Find("Collector").GetComponent<StaminaLogic>();
		EngineHost.Frames(3, Dt);
		Arrow nocked = archer.instantArrow.GetComponent<Arrow>();
		Vector2 centre = new Vector2(Screen.width / 2f, Screen.height / 2f);

		HoldTouch(archer, centre, CharacterIAController.CHARACTER_STATE.TENSE_WITH_THROW);
		Assert.Equal(CharacterIAController.CHARACTER_STATE.TENSE_WITH_THROW, archer.state);
		Assert.False(nocked.isFlaying());

		EngineHost.SetTouches(new Touch(0, centre, TouchPhase.Ended));
		EngineHost.Frames(3, Dt);
		Assert.True(nocked.isFlaying());
		Assert.Null(nocked.transform.parent);
		// The shipped plain arrow costs 5 stamina.
		Assert.InRange(stamina.currentStamina, 94f, 96f);

		// It flies off ahead of the archer, into an enemy in its line, which takes its 10 damage.
		Vector3 from = nocked.transform.position;
		EnemyIAController enemy = Target(from + (archer.getDirectionThrowArrow() - from).normalized * 12f - Vector3.up);
		EngineHost.Frames(5, Dt);
		Assert.True(nocked.transform.position.z > from.z + 1f);
		float health = enemy.health;
		global::LevelScene.RunUntil(() => enemy.health < health, 2f);
		Assert.Equal(health - 10, enemy.health);
		Assert.Empty(EngineHost.Errors);
	}

	// A touch put down and held at the point until the archer reaches the state, or 100 frames pass.
	static void HoldTouch(CharacterIAController archer, Vector2 at, CharacterIAController.CHARACTER_STATE until)
	{
		EngineHost.SetTouches(new Touch(0, at, TouchPhase.Began));
		EngineHost.Frame(Dt);
		for (int i = 0; i < 100 && archer.state != until; i++) {
			EngineHost.SetTouches(new Touch(0, at, TouchPhase.Stationary));
			EngineHost.Frame(Dt);
		}
	}

	[Fact]
	public void ATouchReleasedBeforeTheDrawCanShootKeepsTheBowInItsAimPoseWithTheAimingArcher()
	{
		Travel(10);
		CharacterIAController archer = LevelScene();
		EngineHost.Frames(3, Dt);
		Animation bow = archer.bowParent.FindChild("BoneBow").animation;
		Vector2 centre = new Vector2(Screen.width / 2f, Screen.height / 2f);

		HoldTouch(archer, centre, CharacterIAController.CHARACTER_STATE.TENSE_WITHOUT_THROW);
		Assert.Equal(CharacterIAController.CHARACTER_STATE.TENSE_WITHOUT_THROW, archer.state);

		// Let go before the draw can shoot: the archer is back in the aiming idle, and so is the bow.
		EngineHost.SetTouches(new Touch(0, centre, TouchPhase.Ended));
		EngineHost.Frame(Dt);
		EngineHost.SetTouches();
		EngineHost.Frames(20, Dt);
		Assert.Equal(CharacterIAController.CHARACTER_STATE.READY, archer.state);
		Assert.True(archer.transform.FindChild("Model").animation.IsPlaying("Iddle_Apuntando_Character_v01"));
		Assert.True(bow.IsPlaying("Apuntar_BoneBow"));
		Assert.False(bow.IsPlaying("Reposo_BoneBow"));
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void TheChargedBracerSkillButtonCastsTheBracersSkillAndRecharges()
	{
		Travel(10);
		// The bracer beside the starting one, chosen on the equip screen: its skill gives infinite
		// stamina for a while.
		GameObject bracer = Registry().GetPrefabItem(PrefabManager.GameElement.BRACER, Item.TYPE.HARD_LEATHER_BRACER);
		float skillTime = bracer.GetComponent<SkillStamina>().timeStaminaUp;
		float reload = bracer.GetComponent<Bracer>().timeReloadSkill;
		LevelController.GetInstance().SetBracer(bracer);
		CharacterIAController archer = LevelScene();
		StaminaLogic stamina = GameObject.Find("Collector").GetComponent<StaminaLogic>();

		BracerSkillButton button = Find<BracerSkillButton>(archer.gameGUI, "3_button_specialButton");
		stamina.SpendStamina(60f);
		Assert.Equal(40f, stamina.currentStamina, 0);

		// Charged: pressed, the bracer's skill gives infinite stamina for its time.
		Assert.False(button.properties.disabled);
		button.OnTouchDownAction(null);
		EngineHost.Frame(Dt);
		Assert.Equal(100f, stamina.currentStamina);
		stamina.SpendStamina(30f);
		Assert.Equal(100f, stamina.currentStamina);
		Assert.True(button.properties.disabled);

		// After its time spending counts again; the button waits for the recharge.
		EngineHost.Frames((int)((skillTime + 0.5f) / Dt), Dt);
		stamina.SpendStamina(30f);
		Assert.InRange(stamina.currentStamina, 69f, 71f);
		EngineHost.Frames((int)((reload - skillTime - 1f) / Dt), Dt);
		Assert.True(button.properties.disabled);
		EngineHost.Frames((int)(1f / Dt), Dt);
		Assert.False(button.properties.disabled);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void TheDrinkablePotionPickedInThePanelGivesInfiniteStaminaAndCountsDown()
	{
		Travel(10);
		PrefabManager registry = Registry();
		GameController game = GameWith(Potion.TYPE.HEALTH, 2);
		CharacterIAController archer = LevelScene();
		StaminaLogic stamina = GameObject.Find("Collector").GetComponent<StaminaLogic>();

		GamePotionButton drink = OpenPotionsDrawer(archer, registry.GetPrefabPotion(Potion.TYPE.HEALTH));
		Assert.Equal(2, drink.quantity);

		// With the drawer open, a touch on the potion drinks it.
		stamina.SpendStamina(60f);
		drink.OnClickAction(null, null);
		EngineHost.Frames(100, Dt);

		Assert.Equal(1, game.getPotionQuantity(Potion.TYPE.HEALTH));
		Assert.Equal(1, drink.quantity);
		Assert.Equal(100f, stamina.currentStamina);
		stamina.SpendStamina(30f);
		Assert.Equal(100f, stamina.currentStamina);
		// The archer puts the flask away and takes up the bow again.
		EngineHost.Frames(100, Dt);
		Assert.NotNull(archer.instantArrow);
		Assert.Equal(1, game.getPotionQuantity(Potion.TYPE.HEALTH));
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void AFirePotionThrownOnTheGroundBurnsTheEnemiesAroundWhereItLands()
	{
		Travel(10);
		PrefabManager registry = Registry();
		GameController game = GameWith(Potion.TYPE.FIRE, 2);
		CharacterIAController archer = LevelScene();
		// The ground the potions land on and the fire flask the archer's model holds.
		GameObject ground = new GameObject("Ground");
		ground.layer = LayerMask.NameToLayer("PotionTerrain");
		Box(ground, new Vector3(0, -0.1f, 20), new Vector3(60, 0.2f, 60), false);
		Child(archer.potionsDamageParent.gameObject, "FirePotion").SetActive(false);
		EngineHost.Frames(3, Dt);

		Vector2 aim = new Vector2(Screen.width / 2f, Screen.height / 4f);
		RaycastHit landing;
		Assert.True(Physics.Raycast(Camera.main.ScreenPointToRay(aim), out landing, 100f, 1 << ground.layer));
		EnemyIAController near = Target(landing.point + new Vector3(1.5f, 0, 0));
		EnemyIAController far = Target(landing.point + new Vector3(8, 0, 0));
		EngineHost.Frame(Dt);
		float health = near.health;

		// Picked in the potions drawer (which then closes), the archer puts the bow away and takes
		// the flask; a touch on the ground throws it there.
		GamePotionButton fire = OpenPotionsDrawer(archer, registry.GetPrefabPotion(Potion.TYPE.FIRE));
		fire.OnClickAction(null, null);
		PlayOut(SGAnimation.GetAnimation(Find<PotionsPanel>(archer.gameGUI, "7_box_potionsPanel").gameObject, "hideM"));
		global::LevelScene.RunUntil(() => archer.state == CharacterIAController.CHARACTER_STATE.IDLE_POTION, 5f);
		EngineHost.SetTouches(new Touch(0, aim, TouchPhase.Began));
		EngineHost.Frame(Dt);
		EngineHost.SetTouches(new Touch(0, aim, TouchPhase.Ended));
		EngineHost.Frame(Dt);
		Assert.Equal(CharacterIAController.CHARACTER_STATE.THROW_POTION, archer.state);
		Assert.Equal(1, game.getPotionQuantity(Potion.TYPE.FIRE));

		// Where it lands it burns the enemy beside it for its 25, not the one further off.
		global::LevelScene.RunUntil(() => near.health < health, 5f);
		Assert.Equal(health - 25, near.health);
		Assert.Equal(health, far.health);
		Assert.Empty(EngineHost.Errors);
	}
}
