// Tests of the level's rules: the shipped tower built, upgraded and sold from
// the build spot's menu, the shipped barricade, explosive barrel and poison mushroom built there, the
// end of a level and the pause, through the project's classes on the engine stand-in. The scene is
// set up as in LevelTests.
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static LevelScene;

public class LevelRuleTests : IDisposable
{
	readonly string folder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "leveltests-" + Guid.NewGuid().ToString("N"));

	// The saved games of each test go to a folder of its own.
	public LevelRuleTests()
	{
		EngineHost.DataPath = folder;
	}

	public void Dispose()
	{
		EngineHost.Reset();
		if (System.IO.Directory.Exists(folder)) {
			System.IO.Directory.Delete(folder, true);
		}
	}

	static CharacterIAController archer;

	/// <summary>
	/// A level scene as LevelTests holds it (without the HUD), with one path along +z from 0 to 30
	/// and one wave of the given enemies, 3 seconds apart, headless, walking at 2 units a second.
	/// </summary>
	static StageInfo Level(params float[] healths)
	{
		Scene();
		return Wave(healths);
	}

	static void Scene()
	{
		ScreenControllerGUI.state = ScreenControllerGUI.State.INITMENU;
		archer = LevelScene.Level(10, false);
	}

	static StageInfo Wave(params float[] healths)
	{
		GameObject path = WayPath("Path", new float[] { 0, 30 }, new[] {
			EnemyIAController.ENEMY_STATE.MOVING_IN_LINE, EnemyIAController.ENEMY_STATE.FINISH_PATH });
		GameObject[] enemies = new GameObject[healths.Length];
		for (int e = 0; e < healths.Length; e++) {
			enemies[e] = EnemyPrefab("Medieval" + e, healths[e], 2, false);
		}
		return Stage(new List<GameObject> { path }, 3f, enemies);
	}

	// ------------------------------------------------------------------ towers

	// A GUI object as a scene holds it.
	static T Gui<T>(string name, GameObject parent) where T : SGObject
	{
		GameObject go = new GameObject(name);
		if (parent != null) {
			go.transform.parent = parent.transform;
		}
		T sg = go.AddComponent<T>();
		sg.properties = new SGObject.Properties();
		sg.guiPositions = new SGObject.GuiPositions();
		sg.guiSizes = new SGObject.GuiSizes();
		return sg;
	}

	static readonly TextAsset font = (TextAsset)Resources.Load("FontData/GuiFont");

	static SGLabel Label(string name, GameObject parent)
	{
		SGLabel label = Gui<SGLabel>(name, parent);
		label.fontAsset = font;
		label.text = "";
		return label;
	}

	/// <summary>One of the build menu's views: its arrows and its options box with these buttons,
	/// each with its souls cost and level labels.</summary>
	static GameObject MenuView(params string[] buttons)
	{
		SGImage menu = Gui<SGImage>("Menu", Assets);
		Gui<SGImage>("0_image_ArrowUp", menu.gameObject);
		SGImage options = Gui<SGImage>("1_box_Options", menu.gameObject);
		foreach (string name in buttons) {
			SGButton button = Gui<SGButton>(name, options.gameObject);
			Label("1_label_SoulCost", button.gameObject);
			Label("2_label_TowerLevel", button.gameObject);
		}
		Gui<SGImage>("2_image_ArrowDown", menu.gameObject);
		return menu.gameObject;
	}

	/// <summary>
	/// Into the level scene (before its wave): the souls to spend, the build spots' menu as
	/// GameGUI.Init makes it with the souls counter it updates and the waves' banner, the prefab
	/// tables as the boot loads them from the shipped prefabs, and a new game with the fire tower's
	/// two levels and the three strategic objects unlocked (as level prizes unlock them).
	/// </summary>
	static BoxMenuContext BuildMenu(int souls)
	{
		EngineHost.SetScreen(960, 640);
		GameObject cameraGO = new GameObject("MainCamera");
		cameraGO.tag = "MainCamera";
		cameraGO.transform.position = new Vector3(0, 10, -10);
		cameraGO.AddComponent<Camera>();
		GameObject.Find("Collector").GetComponent<Collector>().initSouls = souls;
		GameGUI gui = (GameGUI)UnityEngine.Object.FindObjectOfType(typeof(GameGUI));
		GameObject menuView = Gui<BoxMenuContext>("MenuContext", Assets).gameObject;
		BoxMenuContext menuPrefab = menuView.GetComponent<BoxMenuContext>();
		menuPrefab.newTowerMenuPrefab = MenuView("0_button");
		menuPrefab.updateTowerMenuPrefab = MenuView("0_button_towerUpdate", "1_button_towerDelete");
		menuPrefab.deleteTowerMenuPrefab = MenuView("0_button_towerDelete");
		menuPrefab.newStrategicMenuPrefab = MenuView("0_button", "1_button", "2_button", "3_button");
		menuPrefab.deleteStrategicMenuPrefab = MenuView("0_button_strategicDelete");
		BoxMenuContext menu = SGUtils.CreateSGObject<BoxMenuContext>("9_box_menuContextBox", menuView);
		menu.transform.parent = SGObject.sgController.transform;
		menu.Init();
		PlayerInfo playerInfo = new GameObject("PlayerInfo").AddComponent<PlayerInfo>();
		playerInfo.ectoPlasmLabel = Label("souls", playerInfo.gameObject);
		playerInfo.ectoplasmUpEffect = playerInfo.gameObject.AddComponent<ParticleSystem>();
		// The banner that shows the wave's start.
		SGImage banner = Gui<SGImage>("8_image_infoImage", gui.gameObject);
		SGImage message = Gui<SGImage>("0_image_Message", banner.gameObject);
		banner.Init();
		gui.initWavesPanels = new Texture2D[] { new Texture2D(4, 4), new Texture2D(4, 4), new Texture2D(4, 4), new Texture2D(4, 4) };
		SetPrivate(gui, "bannerInfo", banner);
		SetPrivate(gui, "bannerInfoMessage", message);
		SetPrivate(gui, "menuContext", menu);
		SetPrivate(gui, "playerInfo", playerInfo);
		SetPrivate(gui, "initialized", true);

		PersistenceManager.ResetPersistenceManager();
		MenuScene.LoadPrefabs(false);
		GameController game = GameController.GetInstance();
		game.NewGame("Game1", 1);
		game.addTowerToInventory(Towers.TYPE.FIRE_0);
		game.addTowerToInventory(Towers.TYPE.FIRE_1);
		foreach (StrategicObject.TYPE type in new[] { StrategicObject.TYPE.BARRICADE, StrategicObject.TYPE.EXPLOSIVE, StrategicObject.TYPE.MUSHROOM }) {
			game.addStrategicToInventory(type);
		}
		return menu;
	}

	/// <summary>A build spot of the level scene, for towers or strategic objects.</summary>
	static BaseElement Spot(BaseElement.TYPE type, Vector3 at)
	{
		GameObject spotGO = new GameObject("BaseElement");
		spotGO.SetActive(false);
		spotGO.tag = "baseElement";
		spotGO.transform.position = at;
		Box(spotGO, Vector3.zero, new Vector3(1, 1, 1), false);
		Sound(spotGO, 2);
		BaseElement spot = spotGO.AddComponent<BaseElement>();
		spot.type = type;
		spot.towerModel = Child(spotGO, "TowerModel", Vector3.zero);
		spot.strategicModel = Child(spotGO, "StrategicModel", Vector3.zero);
		GameObject model = type == BaseElement.TYPE.TOWERS ? spot.towerModel : spot.strategicModel;
		model.AddComponent<MeshRenderer>();
		spot.activeMaterial = new Material(Shader.Find("Diffuse"));
		spot.desactiveMaterial = new Material(Shader.Find("Diffuse"));
		spot.smoke = spotGO.AddComponent<ParticleSystem>();
		spot.activeParticles = model.AddComponent<ParticleSystem>();
		spot.towerArea = Child(spotGO, "TowerArea", Vector3.zero).transform;
		spotGO.SetActive(true);
		EngineHost.Frames(3, Dt);
		return spot;
	}

	static SGButton Button(BoxMenuContext menu, string view, string button)
	{
		return menu.FindChild(view).FindChild("1_box_Options").FindChild<SGButton>(button);
	}

	/// <summary>A tap on an empty strategic spot opens its menu, whose n-th button builds.</summary>
	static GameObject BuildStrategic(BoxMenuContext menu, BaseElement spot, int button, StrategicObject.TYPE type)
	{
		spot.touched();
		Button(menu, "3_menu_newStrategicMenu", button + "_button").OnClickAction(null, null);
		Assert.Equal(type, spot.GetStrategic().type);
		return spot.strategic;
	}

	[Fact]
	public void AFireTowerBuiltFromTheMenuHitsAnEnemyInRangeIsUpgradedAndSoldForHalf()
	{
		Scene();
		BoxMenuContext menu = BuildMenu(200);
		StageInfo stage = Wave(1000);
		BaseElement spot = Spot(BaseElement.TYPE.TOWERS, new Vector3(3, 0, 10));
		Collector collector = GameObject.Find("Collector").GetComponent<Collector>();
		Assert.Equal(200, collector.GetSouls());

		// A tap on the spot opens the build menu; its tower button builds the fire tower for its
		// 50 souls, rising from below the spot.
		spot.touched();
		Assert.Equal("50", Button(menu, "0_menu_newTowerMenu", "0_button").FindChild<SGLabel>("1_label_SoulCost").text);
		Button(menu, "0_menu_newTowerMenu", "0_button").OnClickAction(null, null);
		Assert.Equal(Towers.TYPE.FIRE_0, spot.GetTower().type);
		Assert.Equal(150, collector.GetSouls());
		EngineHost.Frames(20, Dt);
		Assert.InRange(spot.tower.transform.position.y, -0.1f, 0f);

		// The enemy walking into its range is hit by its fireball.
		EnemyIAController enemy = Released(stage, 0, 0);
		RunUntil(() => enemy.health < 1000, 10f);
		Assert.Equal(985, enemy.health);
		Assert.Contains(enemy.gameObject, spot.tower.GetComponent<TowerAttack>().enemies);

		// The spot's next tap closes, the one after opens the upgrade menu: the next level for
		// its 80 souls.
		spot.touched();
		spot.touched();
		GameObject first = spot.tower;
		Button(menu, "1_menu_updateTowerMenu", "0_button_towerUpdate").OnClickAction(null, null);
		Assert.Equal(Towers.TYPE.FIRE_1, spot.GetTower().type);
		Assert.Equal(70, collector.GetSouls());
		EngineHost.Frame(Dt);
		Assert.True(first == null);

		// The last level can only be sold: half of its cost back, and the spot is empty again.
		spot.touched();
		spot.touched();
		GameObject second = spot.tower;
		Button(menu, "2_menu_deleteTowerMenu", "0_button_towerDelete").OnClickAction(null, null);
		Assert.True(spot.IsEmpty());
		EngineHost.Frames(2, Dt);
		Assert.Equal(110, collector.GetSouls());
		Assert.True(second == null);
		Assert.Empty(EngineHost.Errors);
	}

	// ------------------------------------------------------------------ the end of a level

	static T Anim<T>(SGObject owner, string name) where T : SGAnimation
	{
		T anim = owner.gameObject.AddComponent<T>();
		anim.animationName = name;
		anim.totalTime = 0.05f;
		return anim;
	}

	static SGImage AnimatedBox(string name, GameObject parent)
	{
		SGImage box = Gui<SGImage>(name, parent);
		foreach (string move in new[] { "movein", "moveout" }) {
			SGMoveAnimation anim = Anim<SGMoveAnimation>(box, move);
			anim.initPositions = new SGObject.GuiPositions();
			anim.endPositions = new SGObject.GuiPositions();
		}
		return box;
	}

	/// <summary>
	/// The end-of-level parts of the GUI as GameGUI.Init leaves them (the HUD's other parts are
	/// other jobs): the shade that fades in, the banner, the victory and game-over panels, and
	/// the controllers it reads. A new game in slot 1 holds the results.
	/// </summary>
	static GameGUI EndGui(StageInfo stage, out GameVictoryPanel victory, out GameOverPanel over)
	{
		PersistenceManager.ResetPersistenceManager();
		GameObject managerObject = new GameObject("PrefabManager");
		PrefabLoaders(managerObject);
		PrefabManager manager = managerObject.AddComponent<PrefabManager>();
		manager.Init();
		manager.LoadAllPrefabsInEditor();
		GameController game = GameController.GetInstance();
		game.NewGame("Game1", 1);

		GameGUI gui = (GameGUI)UnityEngine.Object.FindObjectOfType(typeof(GameGUI));
		GameObject root = gui.gameObject;
		SGImage shade = Gui<SGImage>("1_image_ShadeBackground", root);
		SGFadeAnimation fade = Anim<SGFadeAnimation>(shade, "fadein");
		fade.renderers = new MeshRenderer[0];
		shade.Init();
		SGImage banner = Gui<SGImage>("8_image_infoImage", root);
		SGImage message = Gui<SGImage>("0_image_Message", banner.gameObject);
		banner.Init();
		gui.gameOverLostLifePanels = new Texture2D[] { new Texture2D(4, 4) };
		gui.gameOverLostPositionPanels = new Texture2D[] { new Texture2D(4, 4) };

		victory = Gui<GameVictoryPanel>("GameVictoryPanel", root);
		AnimatedBox("0_box_GameVictory", victory.gameObject);
		victory.starImages = new SGImage[3];
		for (int i = 0; i < 3; i++) {
			victory.starImages[i] = Gui<SGImage>("star" + i, victory.gameObject);
		}
		victory.totalCoinsLabel = Label("totalCoins", victory.gameObject);
		victory.scoreLabel = Label("score", victory.gameObject);
		victory.scoreRecordImage = Gui<SGImage>("record", victory.gameObject);
		victory.collectedCoinsLabel = Label("coins", victory.gameObject);
		victory.playerLevelLabel = Label("level", victory.gameObject);
		victory.playerLevelBar = Gui<SGImage>("levelBar", victory.gameObject);
		victory.totalPlayerLevelBar = Gui<SGImage>("totalBar", victory.gameObject);
		victory.playerLevelUpImage = Gui<SGImage>("levelUp", victory.gameObject);
		victory.difficultyLabel = Label("difficulty", victory.gameObject);
		victory.continueButton = Gui<SGButton>("continue", victory.gameObject);
		victory.maximumLevelLabel = Label("maxLevel", victory.gameObject);
		victory.levelUpEffect = victory.gameObject.AddComponent<ParticleSystem>();
		victory.timeRecolectedScore = 0.2f;
		victory.timeRecolectedCoins = 0.2f;

		over = Gui<GameOverPanel>("GameOverPanel", root);
		AnimatedBox("0_box_GameOver", over.gameObject);
		over.totalCoinsLabel = Label("totalCoins", over.gameObject);
		over.collectedCoinsLabel = Label("coins", over.gameObject);
		over.quit = Gui<SGButton>("quit", over.gameObject);
		over.tryAgain = Gui<SGButton>("tryAgain", over.gameObject);
		over.timeRecolectedGold = 0.2f;
		victory.Hide();
		over.Hide();

		SetPrivate(gui, "shadeImage", shade);
		SetPrivate(gui, "fadeInBackground", fade);
		SetPrivate(gui, "bannerInfo", banner);
		SetPrivate(gui, "bannerInfoMessage", message);
		SetPrivate(gui, "gameVictory", victory);
		SetPrivate(gui, "gameOver", over);
		SetPrivate(gui, "gamePrizes", PrizesPanel(root));
		SetPrivate(gui, "stageInfo", stage);
		SetPrivate(gui, "gameController", game);
		SetPrivate(gui, "levelController", LevelController.GetInstance());
		SetPrivate(gui, "characterController", archer);
		return gui;
	}

	/// <summary>The prizes panel's view: the prize's icon, name and where it is available, the
	/// rank-up image, and the hint to open the chest.</summary>
	static GamePrizesPanel PrizesPanel(GameObject root)
	{
		GamePrizesPanel panel = Gui<GamePrizesPanel>("PrizesForStage", root);
		foreach (string fade in new[] { "showFade", "hideFade" }) {
			Anim<SGFadeAnimation>(panel, fade).renderers = new MeshRenderer[0];
		}
		panel.potionPrizeTextures = new Texture2D[7];
		for (int i = 0; i < 7; i++) {
			panel.potionPrizeTextures[i] = new Texture2D(4, 4);
		}
		panel.iconBright = panel.gameObject.AddComponent<ParticleSystem>();
		panel.iconShine = Child(panel.gameObject, "shine", Vector3.zero).AddComponent<ParticleSystem>();
		panel.iconShineExplode = Child(panel.gameObject, "explode", Vector3.zero).AddComponent<ParticleSystem>();
		panel.descriptionBox = Gui<SGImage>("description", panel.gameObject);
		panel.prizeIcon = Gui<SGImage>("icon", panel.gameObject);
		SGMoveAnimation move = Anim<SGMoveAnimation>(panel.prizeIcon, "moveOut");
		move.initPositions = new SGObject.GuiPositions();
		move.endPositions = new SGObject.GuiPositions();
		panel.prizeName = Label("name", panel.gameObject);
		panel.avaibleIn = Gui<SGImage>("availableIn", panel.gameObject);
		panel.levelUpPrizeImage = Gui<SGImage>("levelUp", panel.gameObject);
		foreach (string fade in new[] { "showFade", "hideFade" }) {
			Anim<SGFadeAnimation>(panel.levelUpPrizeImage, fade).renderers = new MeshRenderer[0];
		}
		panel.levelUpPrizeLevelLabel = Label("level", panel.gameObject);
		panel.touchToOpenChestLabel = Label("touchToOpen", panel.gameObject);
		return panel;
	}

	/// <summary>The prize chest's prefab: its Model plays the down, open and up clips.</summary>
	static GameObject ChestPrefab()
	{
		GameObject chest = Prefab(new GameObject("Chest"));
		Child(chest, "Model", Vector3.zero).AddComponent<Animation>();
		Sound(chest, 1);
		chest.AddComponent<ChestController>();
		return chest;
	}

	// Runs frames, with real time passing for the GUI's clock (SGTime), until the condition holds.
	static void RealUntil(Func<bool> done, float seconds)
	{
		System.Diagnostics.Stopwatch watch = System.Diagnostics.Stopwatch.StartNew();
		while (!done() && watch.Elapsed.TotalSeconds < seconds) {
			System.Threading.Thread.Sleep(10);
			EngineHost.Frame(Dt);
		}
	}

	[Fact]
	public void AWonLevelShowsAndSavesItsScoreStarsAndCoinsThenGoesBackToTheMenu()
	{
		StageInfo stage = Level(5);
		LevelController level = LevelController.GetInstance();
		level.GetLevelInfoDetail().prize = new LevelDetail.Prize();
		level.GetLevelInfoDetail().prize.coinsPrize = 100;
		level.GetLevelInfoDetail().prize.potionFirePrize = 2;
		level.GetLevelInfoDetail().prize.prizesListGame = new GameObject[0];
		level.GetLevelInfoDetail().prize.prizesListShop = new GameObject[0];
		GameVictoryPanel victory;
		GameOverPanel over;
		GameGUI gui = EndGui(stage, out victory, out over);
		gui.gamePrizesChestPrefab = ChestPrefab();
		string loaded = null;
		EngineHost.LoadLevelHook = name => loaded = name;

		RunUntil(() => stage.waves[0].enemies.Count == 1 && stage.waves[0].enemies[0].activeSelf, 1f);
		EngineHost.Frames(3, Dt);
		Damage kill = new Damage();
		kill.damage = 50;
		Released(stage, 0, 0).damageEnemy(kill);
		RunUntil(() => stage.IsEndGame(), 3f);
		Assert.True(stage.IsEndGame());

		// 2.5 s after the win the game stops, the shade fades in and the result is saved: the
		// enemy's 7 points, the stars, and the first win's share of the level's coins.
		RunUntil(() => Time.timeScale == 0, 3f);
		GameController game = GameController.GetInstance();
		RealUntil(() => game.GetScoreOf("Level05", GameController.DIFFICULT.HARD).complete, 2f);
		GameController.ScoreInfo score = game.GetScoreOf("Level05", GameController.DIFFICULT.HARD);
		Assert.True(score.complete);
		Assert.Equal(7, score.bestScore);
		Assert.Equal(level.GetStageStars(), score.stars);
		Assert.True(score.gold > 0);
		Assert.Equal(score.gold, game.getMoney());
		Assert.Equal(1f, Time.timeScale);

		// The panel shows the stars one by one, counts the score and the coins up.
		RealUntil(() => victory.collectedCoinsLabel.text == score.gold.ToString(), 6f);
		Assert.Equal("7", victory.scoreLabel.text);
		Assert.Equal(score.gold.ToString(), victory.collectedCoinsLabel.text);
		Assert.Equal(score.gold.ToString(), victory.totalCoinsLabel.text);
		for (int i = 0; i < 3; i++) {
			Assert.Equal(i < score.stars, victory.starImages[i].gameObject.activeSelf);
		}

		// The first win's prize bag is given and saved.
		Assert.Equal(2, game.GetTotalPotionsOfType(Potion.TYPE.FIRE));

		// Continue: the chest comes down; taps open it and show its prize, and once it has gone
		// back up the menu's map is loaded.
		victory.continueButton.OnClickAction(null, null);
		GamePrizesPanel prizes = gui.GetComponentInChildren<GamePrizesPanel>();
		ChestController chest = GameObject.Find("Chest(Clone)").GetComponent<ChestController>();
		// The chest down, the first prize of the slot is marked: a tap opens it.
		RealUntil(() => PlayerPrefs.HasKey(game.GetSlotGame() + "_firstPrize"), 5f);
		Assert.Same(prizes, chest.guiBasic);
		prizes.OnClickAction(null, null);
		RealUntil(() => (prizes.prizeName.text ?? "").EndsWith("x2"), 3f);
		Assert.EndsWith("x2", prizes.prizeName.text);
		RealUntil(() => {
			if (loaded == null) {
				prizes.OnClickAction(null, null);
			}
			return loaded != null;
		}, 5f);
		Assert.Equal("1_MainMenu", loaded);
		Assert.Equal(ScreenControllerGUI.State.MAINMENU, ScreenControllerGUI.state);
		Assert.Empty(EngineHost.Errors);

		// The slot's save, written on a worker thread, holds the result and the prize.
		bool saved = false;
		for (int i = 0; i < 150 && !saved; i++) {
			System.Threading.Thread.Sleep(20);
			PersistenceManager.ResetPersistenceManager();
			game.LoadGame(1);
			saved = game.IsLevelComplete("Level05");
		}
		Assert.True(saved);
		Assert.Equal(score.gold, game.getMoney());
		Assert.Equal(2, game.GetTotalPotionsOfType(Potion.TYPE.FIRE));
	}

	[Fact]
	public void ALostLevelShowsTheGameOverPanelAndTryAgainSavesTheCoinsAndReturnsToTheArmory()
	{
		StageInfo stage = Level(1000);
		GameVictoryPanel victory;
		GameOverPanel over;
		GameGUI gui = EndGui(stage, out victory, out over);
		string loaded = null;
		EngineHost.LoadLevelHook = name => loaded = name;
		RunUntil(() => stage.waves[0].enemies.Count == 1, 1f);
		// The coins picked up in the level (DropClick adds them).
		stage.stageMoney = 30;
		// The archer at full health, as its Start leaves it: the level is lost by position.
		archer.health = archer.healthMax;

		LevelController.GetInstance().LosedLevel();
		Assert.True(stage.IsEndGame());
		// The banner, which tells the level was lost by position (not by the archer's death),
		// then the game stops and the shade fades in over it to the panel, which counts the
		// level's coins into the total.
		RunUntil(() => Time.timeScale == 0, 3f);
		Assert.Same(gui.gameOverLostPositionPanels[0], gui.transform.Find("8_image_infoImage/0_image_Message").GetComponent<SGImage>().imageTexture);
		RealUntil(() => over.collectedCoinsLabel.text == "30", 3f);
		Assert.Equal("30", over.collectedCoinsLabel.text);
		Assert.Equal("30", over.totalCoinsLabel.text);
		Assert.Equal(1f, Time.timeScale);

		// Try again: the coins are saved, the level stays incomplete, and the menu opens on the
		// armory to play it again.
		over.tryAgain.OnClickAction(null, null);
		RealUntil(() => loaded != null, 5f);
		Assert.Equal("1_MainMenu", loaded);
		Assert.Equal(ScreenControllerGUI.State.ARMORSELECTION, ScreenControllerGUI.state);
		Assert.Equal(30, GameController.GetInstance().getMoney());
		Assert.False(GameController.GetInstance().IsLevelComplete("Level05"));
		Assert.Empty(EngineHost.Errors);
	}

	/// <summary>The pause menu as GameGUI.Init makes it, in the game's mode.</summary>
	static OptionsPanel PauseMenu(GameGUI gui)
	{
		OptionsPanel panel = Gui<OptionsPanel>("4_box_pauseMenu", gui.gameObject);
		SGImage box = AnimatedBox("0_box_Options", panel.gameObject);
		panel.shadowImage = Gui<SGImage>("Shadow", panel.gameObject);
		foreach (string fade in new[] { "fadein", "fadeout" }) {
			Anim<SGFadeAnimation>(panel.shadowImage, fade).renderers = new MeshRenderer[0];
		}
		panel.musicVolumeLabel = Label("MusicLabel", box.gameObject);
		panel.effectsVolumeLabel = Label("EffectsLabel", box.gameObject);
		panel.vibrationLabel = Label("VibrationLabel", box.gameObject);
		panel.musicVolumeButton = Gui<SGButton>("MusicButton", box.gameObject);
		panel.musicVolumeSlider = Gui<SGImage>("MusicSlider", panel.musicVolumeButton.gameObject);
		panel.effectsVolumeButton = Gui<SGButton>("EffectsButton", box.gameObject);
		panel.effectsVolumeSlider = Gui<SGImage>("EffectsSlider", panel.effectsVolumeButton.gameObject);
		panel.vibrationButtonYes = Gui<SGButton>("Yes", box.gameObject);
		panel.vibrationButtonNo = Gui<SGButton>("No", box.gameObject);
		panel.backButton = Gui<SGButton>("Back", box.gameObject);
		panel.resumeButton = Gui<SGButton>("Resume", box.gameObject);
		panel.quitButton = Gui<SGButton>("Quit", box.gameObject);
		panel.restartButton = Gui<SGButton>("Restart", box.gameObject);
		panel.creditsButton = Gui<SGButton>("Credits", box.gameObject);
		return panel;
	}

	/// <summary>A level with its pause menu open, as its pause button opens it (GameGUI.Init
	/// configures the menu with the GUI and its pause actions, which need the whole HUD).</summary>
	static OptionsPanel Paused(List<string> loaded)
	{
		StageInfo stage = Level(1000);
		GameVictoryPanel victory;
		GameOverPanel over;
		GameGUI gui = EndGui(stage, out victory, out over);
		OptionsPanel pause = PauseMenu(gui);
		pause.Configure(OptionsPanel.GAMEMODE, gui, null, null);
		pause.Init();
		pause.Hide();
		// Kept alive from the boot scene.
		new GameObject("CoroutineController").AddComponent<CoroutineController>();
		EngineHost.LoadLevelHook = name => loaded.Add(name);
		EngineHost.Frames(3, Dt);
		pause.ShowPanel();
		RealUntil(() => false, 0.3f);
		return pause;
	}

	[Fact]
	public void ThePauseMenuInALevelOffersResumeRestartAndQuitWhichLoadTheirScenes()
	{
		List<string> loaded = new List<string>();
		int pauses = 0;
		Action paused = () => pauses++;
		OptionsPanel.OnPauseRaiseEvent += paused;
		OptionsPanel pause;
		try {
			pause = Paused(loaded);
		} finally {
			OptionsPanel.OnPauseRaiseEvent -= paused;
		}
		Assert.Equal(1, pauses);
		Assert.True(pause.resumeButton.gameObject.activeSelf && pause.restartButton.gameObject.activeSelf && pause.quitButton.gameObject.activeSelf);
		Assert.False(pause.backButton.gameObject.activeSelf || pause.creditsButton.gameObject.activeSelf);

		// Resume closes it; restart loads the level's scene again.
		pause.resumeButton.OnClickAction(null, null);
		RealUntil(() => !pause.gameObject.activeSelf, 2f);
		Assert.False(pause.gameObject.activeSelf);
		pause.ShowPanel();
		pause.restartButton.OnClickAction(null, null);
		RealUntil(() => loaded.Count == 1, 5f);
		Assert.Equal(new[] { "Cap01_Level05" }, loaded);

		Assert.Empty(EngineHost.Errors);

		// Quit goes back to the menu's map.
		loaded.Clear();
		Paused(loaded).quitButton.OnClickAction(null, null);
		RealUntil(() => loaded.Count == 1, 5f);
		Assert.Equal(new[] { "1_MainMenu" }, loaded);
		Assert.Equal(ScreenControllerGUI.State.MAINMENU, ScreenControllerGUI.state);
		Assert.Empty(EngineHost.Errors);
	}

	// ------------------------------------------------------------------ strategic objects

	[Fact]
	public void EnemiesAttackABarricadeBuiltFromTheMenuUntilItBreaksThenWalkOn()
	{
		Scene();
		BoxMenuContext menu = BuildMenu(200);
		StageInfo stage = Wave(1000, 1000);
		// Their attack clip loops, as the enemies' assets hold it.
		foreach (StageInfo.PairGroup pair in stage.groups[0].pairsGroup) {
			pair.enemy.transform.Find("Model").GetComponent<Animation>()["Ataque_01_General_Small"].wrapMode = WrapMode.Loop;
		}
		BaseElement spot = Spot(BaseElement.TYPE.STRATEGIC, new Vector3(0, 0, 5));
		Collector collector = GameObject.Find("Collector").GetComponent<Collector>();

		// The strategic menu offers the three shipped objects at their costs (barricade, barrel,
		// mushroom); the spot's next tap closes it.
		spot.touched();
		for (int i = 0; i < 3; i++) {
			Assert.Equal(new[] { "30", "20", "40" }[i], Button(menu, "3_menu_newStrategicMenu", i + "_button").FindChild<SGLabel>("1_label_SoulCost").text);
		}
		spot.touched();

		// The first builds the barricade across the path for its 30 souls; the spot's collider is
		// off under it.
		GameObject built = BuildStrategic(menu, spot, 0, StrategicObject.TYPE.BARRICADE);
		BarricadeLogic barricade = built.GetComponent<BarricadeLogic>();
		Assert.Equal(170, collector.GetSouls());
		Assert.False(spot.collider.enabled);

		// The enemies stop at it and strike it through their attack clips until it breaks.
		RunUntil(() => stage.waves[0].enemies.Count == 2 && Released(stage, 0, 1).state == EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE, 10f);
		EnemyIAController first = Released(stage, 0, 0);
		Assert.Equal(EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE, first.state);
		Assert.True(barricade.health < 100);
		float z = first.transform.position.z;
		RunUntil(() => built == null, 30f);
		Assert.True(built == null);
		Assert.True(spot.collider.enabled);
		Assert.True(spot.IsEmpty());

		// Freed, they walk on along their path.
		EngineHost.Frames(50, Dt);
		Assert.True(first.transform.position.z > z + 1f);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void ATapOnABuiltBarricadeOpensItsMenuWhichSellsItForHalfAndLetsTheEnemiesOn()
	{
		Scene();
		BoxMenuContext menu = BuildMenu(200);
		StageInfo stage = Wave(1000);
		BaseElement spot = Spot(BaseElement.TYPE.STRATEGIC, new Vector3(0, 0, 5));
		GameObject built = BuildStrategic(menu, spot, 0, StrategicObject.TYPE.BARRICADE);
		new GameObject("InputController").AddComponent<InputController>();
		Collector collector = GameObject.Find("Collector").GetComponent<Collector>();
		RunUntil(() => stage.waves[0].enemies.Count == 1 && Released(stage, 0, 0).state == EnemyIAController.ENEMY_STATE.DESTROY_OBSTACLE, 5f);
		EnemyIAController enemy = Released(stage, 0, 0);
		float z = enemy.transform.position.z;

		// Taps of a finger that does not aim find it by its layer: as on the tower's spot, the
		// spot's next tap closes, the one after opens its menu, whose button sells it for half its
		// 30 souls.
		Vector3 screen = Camera.main.WorldToScreenPoint(built.transform.position + Vector3.up);
		for (int tap = 0; tap < 2; tap++) {
			EngineHost.SetTouches(new Touch(1, new Vector2(screen.x, screen.y), TouchPhase.Began));
			EngineHost.Frame(Dt);
			EngineHost.SetTouches();
			EngineHost.Frame(Dt);
		}
		Button(menu, "4_menu_deleteStrategicMenu", "0_button_strategicDelete").OnClickAction(null, null);
		EngineHost.Frames(2, Dt);
		Assert.True(built == null);
		Assert.Equal(185, collector.GetSouls());
		Assert.True(spot.collider.enabled);

		// The enemy that was striking it walks on.
		EngineHost.Frames(50, Dt);
		Assert.True(enemy.transform.position.z > z + 1f);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void AFireArrowSetsTheBarrelOffHurtingTheEnemiesAroundItAndFreeingItsSpot()
	{
		Scene();
		BoxMenuContext menu = BuildMenu(200);
		StageInfo stage = Wave(50, 50);
		BaseElement spot = Spot(BaseElement.TYPE.STRATEGIC, new Vector3(2, 0, 5));
		GameObject strategic = BuildStrategic(menu, spot, 1, StrategicObject.TYPE.EXPLOSIVE);
		ExplosiveBarrelLogic barrel = strategic.transform.Find("Barrel").GetComponent<ExplosiveBarrelLogic>();

		// The first enemy comes near the barrel, the second is still far behind it.
		RunUntil(() => stage.waves[0].enemies.Count == 2 && Released(stage, 0, 0).transform.position.z > 4f, 5f);
		EnemyIAController near = Released(stage, 0, 0);
		EnemyIAController far = Released(stage, 0, 1);
		Assert.True(Vector3.Distance(far.transform.position, barrel.transform.position) > 4f);

		// A normal arrow does nothing to it; a fire arrow sets it off.
		Vector3 at = barrel.transform.position + Vector3.up;
		FlyingArrow(Damage.TYPE.NORMAL, 0, at + new Vector3(4, 0, 0), at);
		EngineHost.Frames(10, Dt);
		Assert.Equal(50, near.health);
		Assert.True(barrel.gameObject.activeSelf);
		FlyingArrow(Damage.TYPE.FIRE, 0, at + new Vector3(4, 0, 0), at);
		RunUntil(() => near.health < 50, 0.5f);

		Assert.Equal(40, near.health);
		Assert.Equal(50, far.health);
		Assert.True(barrel.parts.gameObject.activeSelf);
		EngineHost.Frames(20, Dt);
		Assert.True(spot.collider.enabled);
		Assert.True(strategic == null);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void AMushroomPoisonsTheEnemiesInsideItAndWithersAfterItsSprays()
	{
		Scene();
		BoxMenuContext menu = BuildMenu(200);
		StageInfo stage = Wave(1000, 1000, 1000);
		BaseElement spot = Spot(BaseElement.TYPE.STRATEGIC, new Vector3(0, 0, 6));
		GameObject strategic = BuildStrategic(menu, spot, 2, StrategicObject.TYPE.MUSHROOM);
		MushroomLogic mushroom = strategic.transform.Find("Seta").GetComponent<MushroomLogic>();

		RunUntil(() => stage.waves[0].enemies.Count == 3, 1f);
		EnemyIAController enemy = Released(stage, 0, 0);
		// Walking into its sphere (radius 3 around z 6), the first is sprayed with poison: the
		// spray's damage, then the poison's ticks while it keeps walking.
		RunUntil(() => enemy.health < 1000, 6f);
		Assert.Contains(enemy, mushroom.enemies);
		Assert.Equal(990, enemy.health);
		EngineHost.Frames(30, Dt);
		Assert.True(enemy.health < 990);

		// Recharged, it sprays one of the next ones; after its two sprays it shrinks away and
		// gives its spot back.
		RunUntil(() => strategic == null, 20f);
		Assert.True(strategic == null);
		Assert.True(Released(stage, 0, 1).health < 1000 || Released(stage, 0, 2).health < 1000);
		Assert.True(spot.collider.enabled);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void AnEnemyPoisonedByTheMushroomAndKilledByAnotherHitIsCountedDeadOnce()
	{
		Scene();
		BoxMenuContext menu = BuildMenu(200);
		StageInfo stage = Wave(1000, 1000);
		BaseElement spot = Spot(BaseElement.TYPE.STRATEGIC, new Vector3(0, 0, 6));
		BuildStrategic(menu, spot, 2, StrategicObject.TYPE.MUSHROOM);
		RunUntil(() => stage.waves[0].enemies.Count == 1, 1f);
		EnemyIAController enemy = Released(stage, 0, 0);
		RunUntil(() => enemy.health < 1000, 6f);
		Assert.Equal(990, enemy.health);

		// The kills kept for the achievements; the queue is static, so it is emptied first.
		System.Collections.Queue deaths = (System.Collections.Queue)typeof(CacheDeathCounter).GetField("queueEnemies", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
		deaths.Clear();

		// Still poisoned (a tick every half second), it is killed by a hit; the poison's ticks
		// come due during its death clip, and its death is counted once.
		Damage kill = new Damage();
		kill.damage = 2000;
		enemy.damageEnemy(kill);
		Assert.True(enemy.IsDead);
		RunUntil(() => !enemy.gameObject.activeSelf, 3f);
		Assert.False(enemy.gameObject.activeSelf);
		Assert.Single(deaths);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void TwoFireArrowsAtOnceSetTheBarrelOffOnlyOnce()
	{
		Scene();
		BoxMenuContext menu = BuildMenu(200);
		StageInfo stage = Wave(50);
		BaseElement spot = Spot(BaseElement.TYPE.STRATEGIC, new Vector3(2, 0, 5));
		GameObject strategic = BuildStrategic(menu, spot, 1, StrategicObject.TYPE.EXPLOSIVE);
		ExplosiveBarrelLogic barrel = strategic.transform.Find("Barrel").GetComponent<ExplosiveBarrelLogic>();
		RunUntil(() => stage.waves[0].enemies.Count == 1 && Released(stage, 0, 0).transform.position.z > 4f, 5f);
		EnemyIAController near = Released(stage, 0, 0);

		// The second arrow reaches the barrel before it is gone: the enemy is hurt once.
		Vector3 at = barrel.transform.position + Vector3.up;
		FlyingArrow(Damage.TYPE.FIRE, 0, at + new Vector3(4, 0, 0), at);
		FlyingArrow(Damage.TYPE.FIRE, 0, at + new Vector3(-4, 0, 0), at);
		EngineHost.Frames(20, Dt);
		Assert.Equal(40, near.health);
		Assert.True(strategic == null);
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void ArrowsThroughAMushroomSpendNoneOfItsSprays()
	{
		Scene();
		BoxMenuContext menu = BuildMenu(200);
		StageInfo stage = Wave(1000);
		BaseElement spot = Spot(BaseElement.TYPE.STRATEGIC, new Vector3(0, 0, 20));
		GameObject strategic = BuildStrategic(menu, spot, 2, StrategicObject.TYPE.MUSHROOM);
		MushroomLogic mushroom = strategic.transform.Find("Seta").GetComponent<MushroomLogic>();

		// Before the enemy comes near, two arrows fly into its sphere, a recharge apart.
		Vector3 at = mushroom.transform.position + Vector3.up;
		FlyingArrow(Damage.TYPE.NORMAL, 0, at + new Vector3(5, 0, 0), at);
		EngineHost.Frames(300, Dt);
		FlyingArrow(Damage.TYPE.NORMAL, 0, at + new Vector3(5, 0, 0), at);
		EngineHost.Frames(50, Dt);
		EnemyIAController enemy = Released(stage, 0, 0);
		Assert.Equal(1000, enemy.health);

		// The enemy walking in is still sprayed, and after two sprays the mushroom withers.
		RunUntil(() => strategic == null, 20f);
		Assert.True(enemy.health < 1000);
		Assert.True(strategic == null);
		Assert.Empty(EngineHost.Errors);
	}
}
