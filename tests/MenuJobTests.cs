// Tests of the menu jobs: the save slots (GameLoadButton, InitControllerGUI
// and ScreenControllerGUI's INITMENU path), the equip screen (ArmorSelectionGUI), the bank panel
// (BankPanel, SkullStore), the book's item page, the achievements panel (AchievementsPanel) and the
// menu tutorial's messages, through the project's GUI classes on the engine stand-in. The scene's
// views are plain prefab descriptions in the test's Resources; the views and texts the code loads
// by name are the shipped ones.
using System;
using System.IO;
using UnityEngine;
using Xunit;
using static MenuScene;

public class MenuJobTests : IDisposable
{
	readonly string resourcesPath = EngineHost.ResourcesPath;
	readonly string folder = Path.Combine(Path.GetTempPath(), "menujobtests-" + Guid.NewGuid().ToString("N"));
	SGController controller;

	public MenuJobTests()
	{
		controller = Open(folder, resourcesPath);
	}

	public void Dispose()
	{
		LevelController.ResetStageController();
		CarcajInventory.Instance.Reset();
		EngineHost.WwwHostMap.Remove("coins.example");
		Close(folder, resourcesPath);
	}

	// A new game in slot 1, as the menu starts one (ScreenControllerGUI, INITMENU -> MAINMENU).
	GameController NewGame()
	{
		LoadPrefabs(true);
		GameController game = GameController.GetInstance();
		game.NewGame("Game1", 1);
		AchievementController.GetInstance().NewAchievements(1);
		return game;
	}

	// The menu scene's screen controller, without its menus: the bank and the book's item page
	// open under it.
	ScreenControllerGUI Screens()
	{
		ScreenControllerGUI screens = SGUtils.CreateSGObject<ScreenControllerGUI>("ScreenControllerGUI", Prefab("Views/Screens", Node("Screens", Sg("ScreenControllerGUI", Tex("imageTexture")))));
		screens.transform.parent = controller.transform;
		return screens;
	}

	// ---- Achievements ----

	[Fact]
	public void TheAchievementsPanelListsEveryAchievementWithItsUnlockedState()
	{
		GameController game = NewGame();
		game.addMoney(15000);
		AchievementController.GetInstance().CheckAchievements("ACHIEVEMENTS_NAME_UNCLESCROGE");

		string stars = Refs("starsImages", "S0", "S1", "S2");
		Prefab("Views/AchievementItem", Node("AchievementItem", Sg("AchievementsPanelItem", Tex("imageTexture") + Ref("typeImage", "Type") +
				Ref("nameLabel", "Name") + Ref("descriptionLabel", "Description") + stars),
			Image("Type"), Label("Name"), Label("Description"), Image("S0"), Image("S1"), Image("S2")));
		GameObject view = Prefab("Views/Achievements", Node("Achievements", Sg("AchievementsPanel", Tex("imageTexture") + Asset("achievementItem", "Views/AchievementItem") +
				Ref("achievementScroll", "0_box_Achievements/Scroll") + Ref("backButton", "0_box_Achievements/Back") + Ref("shadowImage", "Shadow") +
				Asset("lockTexture", "Textures/Locked") + Asset("unlockTexture", "Textures/Unlocked")),
			Node("Shadow", Sg("SGImage", Tex("imageTexture")) + Fades("fadein", "fadeout")),
			Node("0_box_Achievements", Sg("SGImage", Tex("imageTexture")) + Moves("movein", "moveout"),
				Node("Scroll", Sg("SGScroll", ",\"items\":[]")), Button("Back"))));

		// As the map's achievements button opens it (PlayerControllerGUI.ShowAchievementsPanel).
		AchievementsPanel panel = SGUtils.CreateSGObject<AchievementsPanel>("5_box_achievementsMenu", view);
		panel.transform.parent = controller.transform;
		panel.Init();
		panel.Hide();
		panel.properties.canShow = false;
		panel.ShowPanel();
		EngineHost.Frame(0.02f);

		AchievementsPanelItem[] items = panel.achievementScroll.GetComponentsInChildren<AchievementsPanelItem>(true);
		Assert.Equal(AchievementController.GetInstance().GetAchievements().Count, items.Length);
		// Each shows its description (a text the pack lacks would show "!" and its key).
		Assert.All(items, item => Assert.Matches("^[^!]", item.descriptionLabel.text));
		AchievementsPanelItem rich = Find<AchievementsPanelItem>(panel, "ACHIEVEMENTS_NAME_UNCLESCROGE");
		Assert.Equal("Unlocked", rich.imageTexture.name);
		Assert.Equal(Lang.getText("ACHIEVEMENTS_NAME_UNCLESCROGE"), rich.nameLabel.text);
		Assert.False(rich.starsImages[0].gameObject.activeSelf);

		// A locked one shows as many stars as it is worth.
		Achievement pulse = (Achievement)AchievementController.GetInstance().GetAchievements()["ACHIEVEMENTS_NAME_BADPULSE"];
		AchievementsPanelItem locked = Find<AchievementsPanelItem>(panel, "ACHIEVEMENTS_NAME_BADPULSE");
		Assert.Equal("Locked", locked.imageTexture.name);
		Assert.Equal(pulse.GetStars() >= 1, locked.starsImages[0].gameObject.activeSelf);
		Assert.Equal(pulse.GetStars() >= 3, locked.starsImages[2].gameObject.activeSelf);
		Assert.Equal(Lang.getText(pulse.GetDescription()), locked.descriptionLabel.text);
		Assert.Empty(EngineHost.Errors);
	}

	// ---- The bank ----

	// The equip screen's money button opens the shipped bank above the screen (the coins service is
	// down: the packs keep their amounts); an unpaid pack gives no coins, and back closes the bank.
	[Fact]
	public void TheEquipScreensMoneyButtonOpensTheBankWhereAnUnpaidPackGivesNoCoins()
	{
		GameController game = NewGame();
		EngineHost.WwwHostMap["coins.example"] = "127.0.0.1:" + FreePort();
		ScreenControllerGUI screens = Screens();
		ArmorSelectionGUI armor = OpenArmorScreen();

		Find<SGButton>(armor, "2_button_MoneyButton").OnClickAction(null, null);
		RunUntil(() => screens.bankPanel != null && BoxIn(screens.bankPanel.FindChild<SGImage>("0_box_Bank"), "movein"));
		BankPanel bank = screens.bankPanel;
		Assert.True(bank.properties.priority > TopPriority(armor));
		SGButton bag = bank.buttonsBox.FindChild<SGButton>("2_button_CoinBag");
		Assert.Equal(SkullStore.Instance.SkullBankAssets.GetSkullCoinPack(2).coins.ToString(), bag.FindChild<SGLabel>("1_label_Coins").text.Replace(",", ""));
		Assert.Equal("0", bank.moneyLabel.text);

		Assert.False(Billing.paid);
		bag.OnClickAction(null, null);
		Assert.Equal(0, game.getMoney());
		Assert.Equal("0", bank.moneyLabel.text);
		Assert.Equal(0, game.HackMoneyControl(game.GetBySlot("1")));

		bank.backButton.OnClickAction(null, null);
		RunUntil(() => !bank.gameObject.activeSelf);
		Assert.Empty(EngineHost.Errors);
	}

	// ---- The equip screen's book button ----

	// The book button opens the shipped page of the item chosen last, above the screen, with its
	// 3D preview once the page has slid in; back slides the page out and turns the preview off.
	[Fact]
	public void TheEquipScreensBookButtonOpensThePageOfTheChosenItem()
	{
		NewGame();
		ScreenControllerGUI screens = Screens();
		ArmorSelectionGUI armor = OpenArmorScreen();
		Find<SGButton>(armor, "3_button_TabBows").OnTouchDownAction(null);
		Find<GenericSlotButton>(armor, "0_slot_BowSlot").OnClickAction(null, null);

		Find<SGButton>(armor, "4_button_BookButton").OnClickAction(null, null);
		BookItemPanel page = screens.bookItemPanel;
		RunUntil(() => page.bookElement3DBox.activeSelf);
		Assert.True(page.properties.priority > TopPriority(armor));
		Assert.Equal("Bone Bow", page.bookElementName.text);
		Assert.Equal(Lang.getText("OBJECT_DESCRIPTION_BONEBOW"), page.bookElementDescriptionContent.text.Replace("\\n", ""));
		Assert.Same(page.bookElement3DBox.transform, page.bookElementModel.transform.parent);

		page.backButton.OnClickAction(null, null);
		RunUntil(() => !page.gameObject.activeSelf);
		Assert.False(page.bookElement3DBox.activeSelf);
		Assert.Empty(EngineHost.Errors);
	}

	// The book's two-page message for an item not owned yet: a second tap while the first page
	// fades out closes the panel without an error.
	[Fact]
	public void ADoubleTapOnTheBooksTwoPageMessageClosesIt()
	{
		ScreenControllerGUI screens = Screens();
		screens.ShowMessagePanel(null, Lang.getText("BOOKCONTROLLER_MESSAGE_NOITEM1"), Lang.getText("BOOKCONTROLLER_MESSAGE_NOITEM2"));
		MessagePanel message = screens.messagePanel;
		SGAnimation moveIn = SGAnimation.GetAnimation(message.FindChild<SGImage>("0_box_Message").gameObject, "movein");
		RunUntil(() => !moveIn.IsPlaying());

		message.OnClickAction(null, null);
		message.OnClickAction(null, null);
		RunUntil(() => !message.gameObject.activeSelf);
		Assert.Empty(EngineHost.Errors);
	}

	// ---- Save slots ----

	static string Slot(int slot)
	{
		string at = slot + "_button_Slot/";
		return Node(slot + "_button_Slot", Sg("GameLoadButton", Tex("imageTexture") + ",\"gameSlot\":" + slot + Ref("newGame", at + "NewGame") + Ref("level", at + "0_image_Block/Level") +
				Ref("gold", at + "0_image_Block/Gold") + Ref("stars", at + "0_image_Block/Stars") + Ref("deleteBox", at + "0_image_Block/DeleteBox") + Ref("deleteButton", at + "0_image_Block/Delete")),
			Image("0_image_Block", Label("Level"), Label("Gold"), Label("Stars"), Button("Delete"),
				Button("DeleteBox", "", Label("0_label_DeleteTitle"), Button("1_button_Yes"), Button("2_button_No"))),
			Label("NewGame"));
	}

	// The menu scene on its title screen: the init menu with two save slots, and the map.
	ScreenControllerGUI TitleScene()
	{
		Prefab("Views/Logo", Node("Logo", Sg("SGImage", Tex("imageTexture")) + "," + Anim("SGMoveAnimation", "moveIn")));
		Prefab("Views/InitButton", Node("InitButton", Sg("SGButton", Tex("imageTexture")) + "," + Anim("SGMoveAnimation", "moveIn")));
		Prefab("Views/GamesBox", Node("GamesBox", Sg("SGImage", Tex("imageTexture")) + "," + Anim("SGMoveAnimation", "moveIn"), Slot(1), Slot(2)));

		PlayerViews();
		Prefab("Views/Map", Node("Map", Sg("SGScroll", ",\"items\":[]"), Image("Level01"), Image("Level01Transition")));

		GameObject view = Prefab("Views/Menus", Node("ScreenController", Sg("ScreenControllerGUI", Tex("imageTexture") + Ref("initMenu", "Init") + Ref("playerMenu", "Player")),
			Node("Init", Sg("SGImage", Tex("imageTexture")) + ",{\"type\":\"InitControllerGUI\",\"fields\":{" + (Asset("initLogoPrefab", "Views/Logo") +
					Asset("initButtonPrefab", "Views/InitButton") + Asset("initGamesBoxPrefab", "Views/GamesBox")).TrimStart(',') + "}}"),
			Node("Player", Sg("SGImage", Tex("imageTexture")) + ",{\"type\":\"PlayerControllerGUI\",\"fields\":{" + (Asset("levelInfoPanelPrefab", "Views/LevelInfo") +
					Asset("playerInfoPrefab", "Views/Info") + Asset("playerMenuPrefab", "Views/MapMenu") + Asset("playerBackButtonPrefab", "Views/MapBack") +
					Asset("playerMapPrefab", "Views/Map") + Asset("playerMapSkullPrefab", Marker("Skull", "SKULL")) + Asset("playerMapFlagPrefab", Marker("Flag", "FLAG"))).TrimStart(',') + "}}" +
				Moves("showM", "hideM"))));
		new GameObject("Level_0").AddComponent<LevelDetail>().levelDetailInfo = new LevelDetail.LevelDetailInfo { logicName = "Level01", name = "LEVEL01", description = "LEVEL01_TEXT", nextLevels = new GameObject[0], enemies = new GameObject[0] };

		ScreenControllerGUI screens = SGUtils.CreateSGObject<ScreenControllerGUI>("ScreenControllerGUI", view);
		screens.transform.parent = controller.transform;
		ScreenControllerGUI.state = ScreenControllerGUI.State.INITMENU;
		if (!string.IsNullOrEmpty(ValuesManager.GetServerMessage())) {
			PlayerPrefs.SetString("ServerMessage", ValuesManager.GetServerMessage());
		}
		// As the first UpdateMenuState on INITMENU: the menus initialized, the map hidden, the title animated.
		screens.initMenu.Init();
		screens.playerMenu.Init();
		screens.playerMenu.Hide();
		screens.initMenu.AnimateMenu();
		TutorialGUIFactory.Init();
		EngineHost.Frame(0.02f);
		return screens;
	}

	[Fact]
	public void SaveSlotsStartANewGameLoadItAndDeleteIt()
	{
		LoadPrefabs(true);
		GameController game = GameController.GetInstance();
		ScreenControllerGUI screens = TitleScene();
		GameLoadButton slot = Find<GameLoadButton>(screens.initMenu, "1_button_Slot");
		Assert.Equal(Lang.getText("INITCONTROLLER_NEWGAME_LABEL"), slot.newGame.text);
		Assert.True(slot.newGame.gameObject.activeSelf);
		Assert.False(slot.level.gameObject.activeSelf);

		// An empty slot starts a new game there and goes to the map.
		slot.OnTouchDownAction(null);
		RunUntil(() => screens.playerMenu.gameObject.activeSelf && !screens.initMenu.gameObject.activeSelf);
		Assert.Equal(ScreenControllerGUI.State.MAINMENU, ScreenControllerGUI.state);
		Assert.NotNull(game.GetBySlot("1"));
		Assert.Null(game.GetBySlot("2"));
		game.addMoney(250);
		game.CallPersist();

		// Back on the title screen the slot shows the saved game; tapping it loads what was saved.
		screens.UpdateMenuState(ScreenControllerGUI.State.INITMENU);
		RunUntil(() => screens.initMenu.gameObject.activeSelf && !screens.playerMenu.gameObject.activeSelf && !LoadingScreen.GetInstance().gameObject.activeSelf);
		Assert.Equal("250", slot.gold.text);
		Assert.False(slot.newGame.gameObject.activeSelf);
		game.addMoney(100);
		PersistenceManager.ResetPersistenceManager();
		slot.OnTouchDownAction(null);
		RunUntil(() => screens.playerMenu.gameObject.activeSelf && !screens.initMenu.gameObject.activeSelf);
		Assert.Equal(250, game.getMoney());

		// Deleting the slot asks first, then empties it.
		screens.UpdateMenuState(ScreenControllerGUI.State.INITMENU);
		RunUntil(() => screens.initMenu.gameObject.activeSelf && !LoadingScreen.GetInstance().gameObject.activeSelf);
		slot.deleteButton.OnClickAction(null, null);
		Assert.True(slot.deleteBox.gameObject.activeSelf);
		Assert.Equal(Lang.getText("INITCONTROLLER_DELETEGAME_LABEL") + "1 ?", slot.deleteBox.FindChild<SGLabel>("0_label_DeleteTitle").text);
		slot.deleteBox.FindChild<SGButton>("1_button_Yes").OnClickAction(null, null);
		Assert.Null(game.GetBySlot("1"));
		Assert.True(slot.newGame.gameObject.activeSelf);
		Assert.False(slot.deleteBox.gameObject.activeSelf);
		PersistenceManager.ResetPersistenceManager();
		Assert.Null(game.GetBySlot("1"));
		Assert.Empty(EngineHost.Errors);
	}

	// A slot loaded with two levels played and the map's first tutorial step done: once the loading
	// screen has gone, the map shows the dark book's message (TryMainMenuTutorial); a tap closes it
	// and completes its step.
	[Fact]
	public void LoadingASlotWithTwoLevelsPlayedShowsTheDarkBookMessageOverTheMap()
	{
		GameController game = NewGame();
		game.AddPlayedLevel();
		game.AddPlayedLevel();
		game.CallPersist();
		TutorialController tutorial = TutorialController.Instance;
		tutorial.GameSlot = 1;
		tutorial.Init();
		((ITutorialState)tutorial.RootState.GetConcatenated("menuTutorial:menuTutorialStep1")).Completed = true;
		tutorial.Persist();
		ScreenControllerGUI screens = TitleScene();

		Find<GameLoadButton>(screens.initMenu, "1_button_Slot").OnTouchDownAction(null);
		MessagePanel message = null;
		RunUntil(() => (message = TutorialMessage()) != null && !LoadingScreen.GetInstance().gameObject.activeSelf);
		Assert.True(screens.playerMenu.gameObject.activeSelf);
		Assert.Equal(Lang.getText("TUTORIAL_MENU_MESSAGE03_DARKBOOK"), Text(message));
		TapUntil(message, () => !message.gameObject.activeSelf);
		Assert.True(TutorialController.Instance.IsTutorialCompleted("menuTutorial:menuTutorialStep5"));
		Assert.Empty(EngineHost.Errors);
	}

	// ---- Equip ----

	// The equip screen as the menu scene holds it: its GUI and potion panel views, and the archer's preview camera.
	ArmorSelectionGUI ArmorScreen()
	{
		string quiver = "", potions = "";
		string textures = Tex("imageTexture") + Tex("pressedTexture") + Tex("selectedTexture") + Tex("disabledTexture");
		for (int i = 0; i < CarcajInventory.MAX_SLOTS; i++) {
			quiver += (i == 0 ? "" : ",") + Image(i + "_image_SlotImage", Node("0_button_ArrowSlot", Sg("GameSlotButton", textures)));
		}
		for (int i = 0; i < 7; i++) {
			potions += (i == 0 ? "" : ",") + Node(i + "_item_bagItem", Sg("GamePotionButton", Tex("imageTexture")), Label("1_label_quantity"));
		}
		Func<string, string> arrowRow = name => Image(name, Node("0_slot_ArrowSlot", Sg("GameSlotButton", textures)), Node("1_slot_ArrowSlot", Sg("GameSlotButton", textures)));
		Func<string, string> generic = name => Node(name, Sg("GenericSlotButton", textures + ",\"selectable\":true"));
		Prefab("Views/Potions", Node("Potions", Sg("PotionsPanel", Tex("imageTexture")) + Moves("showM", "hideM"),
			Node("0_scroll_Items", Sg("SGScroll", ",\"items\":[]"), potions), Button("1_button_ShowPotions"), Button("2_button_HidePotions")));
		Prefab("Views/Armor", Node("Armor", Sg("SGImage", Tex("imageTexture")),
			Node("0_box_MainSelector", Sg("SGImage", Tex("imageTexture")) + Moves("showM", "hideM"),
				Image("0_box_ElementSelector",
					Image("0_box_MenuBox", Button("1_button_TabArrows"), Button("3_button_TabBows"), Button("4_button_TabBracers"), Image("5_image_SelectorImage")),
					Image("1_box_ItemsLists",
						Node("0_scroll_ArrowInventory", Sg("SGScroll", ",\"items\":[]"), arrowRow("0_slot_DoubleSlot"), arrowRow("1_slot_DoubleSlot")),
						Node("1_scroll_BowInventory", Sg("SGScroll", ",\"items\":[]"), generic("0_slot_BowSlot"), generic("1_slot_BowSlot")),
						Node("2_scroll_BraceletInventory", Sg("SGScroll", ",\"items\":[]"), generic("0_slot_BracerSlot"), generic("1_slot_BracerSlot"))),
					Image("2_box_SelectedName", Label("0_label_Text")),
					Button("3_button_MarketButton"), Button("4_button_BookButton", "", Button("0_button_BookArrow")))),
			Image("1_box_QuiverBox", Node("0_scroll_Items", Sg("SGScroll", ",\"items\":[]"), quiver)),
			Button("2_button_MoneyButton", "", Label("1_label_Text")), Button("4_button_BackButton"), Button("5_button_StartButton")));

		GameObject camera = (GameObject)UnityEngine.Object.Instantiate(Prefab("Views/ArcherCamera", Node("ArcherCamera", "{\"type\":\"Camera\",\"fields\":{}},{\"type\":\"CharacterPreview\",\"fields\":{" +
				(Ref("parentBow", "Bow") + Ref("parentBracerDer", "BracerR") + Ref("parentBracerIzq", "BracerL")).TrimStart(',') + "}}",
			Node("Model", "{\"type\":\"Animation\",\"fields\":{}},{\"type\":\"AnimationEventController\",\"fields\":{}}"),
			Node("Bow", "", Node("BoneBow", ""), Node("HorusBow", "")), Node("BracerR", "", Node("SoftLeatherBracer", "")), Node("BracerL", "", Node("SoftLeatherBracer", "")))));
		camera.name = "ArcherCamera";
		GameObject view = Prefab("Views/ArmorScreen", Node("ArmorScreen", Sg("SGImage", Tex("imageTexture")) + ",{\"type\":\"ArmorSelectionGUI\",\"fields\":{" +
			(Asset("armorSelectionGUIPrefab", "Views/Armor") + Asset("potionGUIPrefab", "Views/Potions")).TrimStart(',') + "}}"));
		SGImage screen = SGUtils.CreateSGObject<SGImage>("3_box_ArmorSelection", view);
		screen.transform.parent = controller.transform;
		ArmorSelectionGUI armor = screen.GetComponent<ArmorSelectionGUI>();
		armor.archerCamera = camera.GetComponent<Camera>();
		armor.Init();
		// The menus' own init (ScreenControllerGUI's base.Init) then inits the screen and the panels built into it.
		screen.Init();
		return armor;
	}

	// The equip screen entered as the map's go button enters it (ScreenControllerGUI, MAINMENU -> ARMORSELECTION).
	ArmorSelectionGUI OpenArmorScreen()
	{
		// The level chosen on the map (LevelController.initTravelingToLevel, without its screen change).
		LevelDetail.LevelDetailInfo level = new LevelDetail.LevelDetailInfo { logicName = "Level01", name = "LEVEL01", description = "LEVEL01_TEXT", nextLevels = new GameObject[0], enemies = new GameObject[0],
			tips = new LevelDetail.Tips { toLevelTips = new Vector2(1, 2) } };
		LevelController.GetInstance().setLevelName(level.logicName);
		LevelController.GetInstance().setStageDetail(level);
		ArmorSelectionGUI armor = ArmorScreen();
		armor.Show();
		armor.UpdateGUI(true);
		armor.PrepareMenu();
		EngineHost.Frame(0.02f);
		armor.ShowMenu();
		EngineHost.Frame(0.02f);
		return armor;
	}

	// A new game has no quiver slots: the quiver box is hidden, and tapping an arrow on the first
	// visit selects it without an error and leaves the quiver empty.
	[Fact]
	public void WithNoQuiverSlotsTappingAnArrowLeavesTheHiddenQuiverEmpty()
	{
		GameController game = NewGame();
		Assert.Equal(0, game.getCarcajSlot());
		ArmorSelectionGUI armor = OpenArmorScreen();
		Assert.False(Find<SGImage>(armor, "1_box_QuiverBox").properties.canShow);

		GameSlotButton normalArrow = Find<GameSlotButton>(armor, "0_slot_ArrowSlot");
		normalArrow.OnClickAction(null, null);
		Assert.Equal(Lang.getText(normalArrow.slotItemObject.GetComponent<ObjectGuiInfo>().objectName), Find<SGLabel>(armor, "0_label_Text").text);
		for (int i = 0; i < CarcajInventory.MAX_SLOTS; i++) {
			Assert.Null(Find<SGImage>(armor, i + "_image_SlotImage").FindChild<GameSlotButton>("0_button_ArrowSlot").slotItemObject);
		}
		Assert.Empty(EngineHost.Errors);
	}

	[Fact]
	public void TheEquipScreenFillsTheQuiverAndStartsTheLevelWithTheChosenBowAndArrows()
	{
		GameController game = NewGame();
		game.addToInventory(Item.TYPE.FIRE, Item.GLOBAL_TYPE.ARROW);
		game.addToInventory(Item.TYPE.HORUS_BOW, Item.GLOBAL_TYPE.BOW);
		game.setCarcajSlot(2);
		game.addPotions(Potion.TYPE.FIRE, 3);
		new GameObject("CoroutineController").AddComponent<CoroutineController>();
		string loaded = null;
		EngineHost.LoadLevelHook = name => loaded = name;
		// The slot's tutorial, as the menu starts a new game (ScreenControllerGUI, INITMENU -> MAINMENU).
		TutorialController.Instance.GameSlot = 1;
		TutorialController.Instance.Init();

		ArmorSelectionGUI armor = OpenArmorScreen();

		// The default bow and bracer, the owned bows, a quiver of two empty slots, the potions with their counts.
		GenericSlotButton bone = Find<GenericSlotButton>(armor, "0_slot_BowSlot"), horus = Find<GenericSlotButton>(armor, "1_slot_BowSlot");
		Assert.Equal(new[] { "BoneBow", "HorusBow" }, new[] { bone.GetItem().name, horus.GetItem().name });
		Assert.Equal("SoftLeatherBracer", Find<GenericSlotButton>(armor, "0_slot_BracerSlot").GetItem().name);
		Assert.Null(Find<GenericSlotButton>(armor, "1_slot_BracerSlot").GetItem());
		GameSlotButton[] quiver = Array.ConvertAll(new[] { 0, 1, 2 }, i => Find<SGImage>(armor, i + "_image_SlotImage").FindChild<GameSlotButton>("0_button_ArrowSlot"));
		// (the scroll shows the slots it may show as they come into view)
		Assert.True(Find<SGImage>(armor, "1_image_SlotImage").properties.canShow);
		Assert.False(Find<SGImage>(armor, "2_image_SlotImage").properties.canShow);
		Assert.Null(quiver[0].slotItemObject);
		GamePotionButton fire = Find<GamePotionButton>(armor, (int)Potion.TYPE.FIRE + "_item_bagItem");
		Assert.Equal("x3", fire.FindChild<SGLabel>("1_label_quantity").text);
		Assert.Equal("x0", Find<GamePotionButton>(armor, (int)Potion.TYPE.ICE + "_item_bagItem").FindChild<SGLabel>("1_label_quantity").text);

		// Tapping arrows fills the quiver's free slots once each; tapping a quiver slot takes its arrow out.
		GameSlotButton normalArrow = Find<GameSlotButton>(armor, "0_slot_ArrowSlot"), fireArrow = Find<GameSlotButton>(armor, "1_slot_ArrowSlot");
		fireArrow.OnClickAction(null, null);
		// The first arrow put in the quiver shows the screen's tutorial message; a tap closes it and
		// completes its step.
		MessagePanel tutorial = TutorialMessage();
		Assert.Equal(Lang.getText("TUTORIAL_MENU_EQUIPED_ELECTRICARROW"), Text(tutorial));
		TapUntil(tutorial, () => !tutorial.gameObject.activeSelf);
		Assert.True(TutorialController.Instance.IsTutorialCompleted("menuTutorial:menuTutorialStep4"));
		fireArrow.OnClickAction(null, null);
		normalArrow.OnClickAction(null, null);
		Assert.Equal(new[] { "FireArrow", "NormalArrow" }, new[] { quiver[0].slotItemObject.name, quiver[1].slotItemObject.name });
		quiver[0].OnClickAction(null, null);
		Assert.Equal("NormalArrow", quiver[0].slotItemObject.name);
		Assert.Null(quiver[1].slotItemObject);
		fireArrow.OnClickAction(null, null);

		// Choosing the Horus bow, then start: the quiver, bow and bracer are kept and the level loads.
		Find<SGButton>(armor, "3_button_TabBows").OnTouchDownAction(null);
		horus.OnClickAction(null, null);
		Find<SGButton>(armor, "5_button_StartButton").OnClickAction(null, null);
		RunUntil(() => loaded != null, 5f);
		Assert.Equal("Cap01_Level01", loaded);
		Assert.Equal("NormalArrow", CarcajInventory.Instance.GetItem(0).GetItemGameObject().name);
		Assert.Equal("FireArrow", CarcajInventory.Instance.GetItem(1).GetItemGameObject().name);
		Assert.Equal(Item.TYPE.HORUS_BOW, game.getBowDefault().GetComponent<Bow>().type);
		Assert.Equal(Item.TYPE.SOFT_LEATHER_BRACER, game.getBracerDefault().GetComponent<Bracer>().type);
		PersistenceManager.ResetPersistenceManager();
		game.LoadGame(1);
		Assert.Equal(Item.TYPE.HORUS_BOW, game.getBowDefault().GetComponent<Bow>().type);
		Assert.Empty(EngineHost.Errors);
	}
}
