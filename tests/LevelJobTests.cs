// Tests of the level jobs: enter a level (17), aim and shoot (19), the bracer skill (24) and
// drinking a potion (25), through the project's classes on the engine stand-in.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;
using static LevelScene;

public class LevelJobTests
{
	/// <summary>
	/// What scene "Cap01_Level05" holds: the GUI controller with the level's GUI (the parts its
	/// Init would make are set), the stamina of "Collector", "PoolFX", "StageInfo" with one path and
	/// one wave of one late enemy, the archer's spot, the archer and the input controller.
	/// </summary>
	static CharacterIAController LevelScene()
	{
		Assets = new GameObject("Assets");
		Assets.SetActive(false);

		// The GUI comes first: it reads the frame's touches before the input controller does.
		GameObject sg = new GameObject("SGController");
		SGObject.sgController = sg.AddComponent<SGController>();
		GameGUI gui = sg.AddComponent<GameGUI>();
		gui.enabled = false;
		// Kept out of the controller's tree, whose Start would init them as a whole GUI.
		GameObject parts = new GameObject("GameGUIParts");
		SetPrivate(gui, "menuContext", Gui<BoxMenuContext>("menuContext", parts.transform));
		GameObject infinity = Child(parts, "0_fx_StaminaMax");
		infinity.AddComponent<MeshRenderer>();
		SetPrivate(gui, "staminaInfinityEffect", infinity.AddComponent<ParticleSystem>());

		new GameObject("Collector").AddComponent<StaminaLogic>();
		GameObject pool = new GameObject("PoolFX");
		Child(pool, "cache");
		pool.AddComponent<PoolFX>().effectList = new GameObject[0];

		GameObject path = new GameObject("Path");
		path.SetActive(false);
		path.AddComponent<PathLogic>().wayPointsInit = new Transform[] { Child(path, "wp0").transform };
		GameObject enemy = new GameObject("Medieval");
		enemy.SetActive(false);
		enemy.AddComponent<EnemyIAController>().type = EnemyIAController.ENEMY_TYPE.SMALL_MEDIEVAL;
		enemy.AddComponent<EnemyInfo>().experience = 7;
		enemy.transform.parent = Assets.transform;
		GameObject stageGO = new GameObject("StageInfo");
		stageGO.SetActive(false);
		StageInfo stage = stageGO.AddComponent<StageInfo>();
		stage.paths = new List<GameObject> { path };
		StageInfo.PairGroup pair = new StageInfo.PairGroup();
		pair.enemy = enemy;
		pair.seconds = 100f;
		StageInfo.Group group = new StageInfo.Group();
		group.pairsGroup = new List<StageInfo.PairGroup> { pair };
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
		// As GameGUI.Init hands itself on.
		archer.gameGUI = gui;

		new GameObject("InputController").AddComponent<InputController>();
		return archer;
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

	// The potions drawer as GameGUI makes it (one button a potion kind in its scroll), opened by
	// a first touch on the potion's button (its slide runs on the GUI's real-time clock). Returns
	// that button.
	static GamePotionButton OpenPotionsDrawer(CharacterIAController archer, GameObject potion)
	{
		PotionsPanel panel = Gui<PotionsPanel>("potionsPanel", GameObject.Find("GameGUIParts").transform);
		SGScroll scroll = Gui<SGScroll>("0_scroll_Items", panel.transform);
		Gui<SGButton>("1_button_ShowPotions", panel.transform);
		Gui<SGButton>("2_button_HidePotions", panel.transform);
		TextAsset font = (TextAsset)Resources.Load("FontData/GuiFont", typeof(TextAsset));
		List<GamePotionButton> buttons = new List<GamePotionButton>();
		for (int i = 0; i < 7; i++) {
			buttons.Add(Gui<GamePotionButton>(i + "_item_bagItem", scroll.transform));
			SGLabel label = Gui<SGLabel>("1_label_quantity", buttons[i].transform);
			label.fontAsset = font;
			label.text = "";
		}
		foreach (string name in new[] { "showM", "hideM" }) {
			SGMoveAnimation move = panel.gameObject.AddComponent<SGMoveAnimation>();
			move.animationName = name;
			move.totalTime = 0.1f;
			move.initPositions = new SGObject.GuiPositions();
			move.endPositions = new SGObject.GuiPositions();
		}
		EngineHost.Frames(3, Dt);
		panel.Init();
		panel.loadPotionList();
		SetPrivate(archer.gameGUI, "potionsPanel", panel);
		GamePotionButton button = buttons.Find(b => b.slotItemObject == potion);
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
			archer = LevelScene();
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
	public void ATouchHeldAndReleasedThrowsTheArrowForItsStaminaAndItDamagesTheEnemyItHits()
	{
		Travel(10);
		CharacterIAController archer = LevelScene();
		DamageNumbers();
		StaminaLogic stamina = GameObject.Find("Collector").GetComponent<StaminaLogic>();
		EngineHost.Frames(3, Dt);
		Arrow nocked = archer.instantArrow.GetComponent<Arrow>();
		Vector2 centre = new Vector2(Screen.width / 2f, Screen.height / 2f);

		EngineHost.SetTouches(new Touch(0, centre, TouchPhase.Began));
		EngineHost.Frame(Dt);
		for (int i = 0; i < 100 && archer.state != CharacterIAController.CHARACTER_STATE.TENSE_WITH_THROW; i++) {
			EngineHost.SetTouches(new Touch(0, centre, TouchPhase.Stationary));
			EngineHost.Frame(Dt);
		}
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
		RunUntil(() => enemy.health < health, 2f);
		Assert.Equal(health - 10, enemy.health);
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

		BracerSkillButton button = Gui<BracerSkillButton>("skillButton", GameObject.Find("GameGUIParts").transform);
		Gui<SGImage>("1_image_Background", button.transform);
		Gui<SGImage>("0_image_LoadBar", button.transform);
		EngineHost.Frames(3, Dt);
		button.Init();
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
		// The scene's effects and damage numbers, the ground the potions land on and the fire
		// flask the archer's model holds.
		GameObject.Find("PoolFX").GetComponent<PoolFX>().effectList = Effects();
		DamageNumbers();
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
		PlayOut(SGAnimation.GetAnimation(GameObject.Find("potionsPanel"), "hideM"));
		RunUntil(() => archer.state == CharacterIAController.CHARACTER_STATE.IDLE_POTION, 5f);
		EngineHost.SetTouches(new Touch(0, aim, TouchPhase.Began));
		EngineHost.Frame(Dt);
		EngineHost.SetTouches(new Touch(0, aim, TouchPhase.Ended));
		EngineHost.Frame(Dt);
		Assert.Equal(CharacterIAController.CHARACTER_STATE.THROW_POTION, archer.state);
		Assert.Equal(1, game.getPotionQuantity(Potion.TYPE.FIRE));

		// Where it lands it burns the enemy beside it for its 25, not the one further off.
		RunUntil(() => near.health < health, 5f);
		Assert.Equal(health - 25, near.health);
		Assert.Equal(health, far.health);
		Assert.Empty(EngineHost.Errors);
	}
}
