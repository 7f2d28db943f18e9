// Tests of the menu jobs: the screens (ScreenControllerGUI), the world map's level choice
// (MapElementButton, LevelInfoPanel), the shop (Shop, ShopSlotButton, ShopBuyPanel) with its
// tutorial and bank, the dark book (BookListIPhone, ItemBook), the options panel and the credits,
// through the project's classes on the engine stand-in. The scene's views are plain prefab
// descriptions in a Resources folder of the test; the items, the views the code loads by name,
// their texts and the font are the shipped ones.
using System;
using System.IO;
using UnityEngine;
using Xunit;
using static MenuScene;

public class MenuTests : IDisposable
{
	readonly string resourcesPath = EngineHost.ResourcesPath;
	readonly string folder = Path.Combine(Path.GetTempPath(), "menutests-" + Guid.NewGuid().ToString("N"));
	SGController controller;

	public MenuTests()
	{
		controller = Open(folder, resourcesPath);
	}

	public void Dispose()
	{
		EngineHost.WwwHostMap.Remove("coins.example");
		Close(folder, resourcesPath);
	}

	// ---- Options ----

	GameObject OptionsView()
	{
		Func<string, string> slider = kind => Button(kind + "Button", ",\"selectable\":false", Image(kind + "Slider"));
		return Prefab("Views/OptionsPanel", Node("OptionsPanel",
			Sg("OptionsPanel", Ref("musicVolumeLabel", "0_box_Options/MusicLabel") + Ref("musicVolumeButton", "0_box_Options/MusicButton") +
				Ref("musicVolumeSlider", "0_box_Options/MusicButton/MusicSlider") + Ref("effectsVolumeLabel", "0_box_Options/EffectsLabel") +
				Ref("effectsVolumeButton", "0_box_Options/EffectsButton") + Ref("effectsVolumeSlider", "0_box_Options/EffectsButton/EffectsSlider") +
				Ref("vibrationLabel", "0_box_Options/VibrationLabel") + Ref("vibrationButtonYes", "0_box_Options/Yes") + Ref("vibrationButtonNo", "0_box_Options/No") +
				Ref("backButton", "0_box_Options/Back") + Ref("shadowImage", "Shadow") + Ref("resumeButton", "0_box_Options/Resume") +
				Ref("quitButton", "0_box_Options/Quit") + Ref("restartButton", "0_box_Options/Restart") + Ref("creditsButton", "0_box_Options/Credits")),
			Node("Shadow", Sg("SGImage", Tex("imageTexture")) + "," + Anim("SGFadeAnimation", "fadein") + "," + Anim("SGFadeAnimation", "fadeout")),
			Node("0_box_Options", Sg("SGImage", Tex("imageTexture")) + "," + Anim("SGMoveAnimation", "movein") + "," + Anim("SGMoveAnimation", "moveout"),
				Label("MusicLabel"), Label("EffectsLabel"), Label("VibrationLabel"),
				slider("Music"), slider("Effects"),
				Button("Yes", ",\"selectable\":true"), Button("No", ",\"selectable\":true"),
				Button("Back"), Button("Resume"), Button("Quit"), Button("Restart"), Button("Credits"))));
	}

	[Fact]
	public void OptionsPanelPausesShowsTheSavedValuesAndSavesVolumesAndVibration()
	{
		PlayerPrefs.SetFloat("MusicVolume", 0.5f);
		PlayerPrefs.SetInt("Vibration", 1);
		OptionsPanel panel = SGUtils.CreateSGObject<OptionsPanel>("4_box_pauseMenu", OptionsView());
		panel.transform.parent = controller.transform;
		panel.musicVolumeButton.guiSizes.guiSize_IPhone4s = new Vector2(220, 40);
		panel.musicVolumeSlider.guiSizes.guiSize_IPhone4s = new Vector2(20, 40);
		panel.Init();
		panel.Hide();

		int pauses = 0;
		Action paused = () => pauses++;
		OptionsPanel.OnPauseRaiseEvent += paused;
		try {
			panel.Configure(OptionsPanel.MENUMODE, null, null, null);
			panel.ShowPanel();
			Assert.Equal(1, pauses);
			Assert.True(panel.gameObject.activeSelf && panel.backButton.gameObject.activeSelf && panel.creditsButton.gameObject.activeSelf);
			Assert.False(panel.resumeButton.gameObject.activeSelf || panel.quitButton.gameObject.activeSelf);
			// The slider stands where the saved volume puts it: margin 10 + 0.5 x (220 - 2 x (10 + 10)).
			Assert.Equal(10 + 90, panel.musicVolumeSlider.guiPosition.x);
			Assert.True(panel.vibrationButtonYes.selected);
			Assert.False(panel.vibrationButtonNo.selected);

			// Touching the slider's bar at its right end saves the full volume.
			panel.musicVolumeButton.OnTouchDownAction(new SGEvent(panel.musicVolumeButton.guiAbsolutePosition.x + 500, 0, 0));
			Assert.Equal(1f, PlayerPrefs.GetFloat("MusicVolume"));
			panel.musicVolumeButton.OnTouchMoveAction(new SGEvent(panel.musicVolumeButton.guiAbsolutePosition.x, 0, 0));
			Assert.Equal(0f, PlayerPrefs.GetFloat("MusicVolume"));

			panel.vibrationButtonNo.OnClickAction(null, null);
			Assert.Equal(0, PlayerPrefs.GetInt("Vibration"));
			Assert.False(panel.vibrationButtonYes.selected);

			panel.backButton.OnClickAction(null, null);
			RunUntil(() => !panel.gameObject.activeSelf);
			Assert.Empty(EngineHost.Errors);
		} finally {
			OptionsPanel.OnPauseRaiseEvent -= paused;
		}
	}

	// ---- Credits ----

	// The map's options open the credits: the panel shows and scrolls with the shipped 3D credits
	// box; its back button fades it out.
	[Fact]
	public void TheOptionsCreditsButtonShowsTheScrollingCreditsWithTheir3DBox()
	{
		NewGame();
		OptionsView();
		Prefab("Views/Credits", Node("Credits", Sg("CreditsPanel", Tex("imageTexture") + Ref("backButton", "Back") + Ref("creditsBlock", "Block")) + Fades("fadein", "fadeout"),
			Node("Block", Sg("SGImage", Tex("imageTexture")) + "," + Anim("SGFadeAnimation", "fadeout")), Button("Back")));
		ScreenControllerGUI screens = MenuScene();

		Find<SGButton>(screens.playerMenu, "3_button_Options").OnClickAction(null, null);
		OptionsPanel options = Find<OptionsPanel>(screens.playerMenu, "4_box_pauseMenu");
		Assert.True(options.gameObject.activeSelf && options.creditsButton.gameObject.activeSelf);
		options.creditsButton.OnClickAction(null, null);
		CreditsPanel credits = Find<CreditsPanel>(screens.playerMenu, "6_box_creditsMenu");
		Assert.True(credits.gameObject.activeSelf);
		Assert.NotNull(GameObject.Find("3DCredits(Clone)"));
		float top = credits.creditsBlock.guiPosition.y;
		RunUntil(() => credits.creditsBlock.guiPosition.y < top);

		credits.backButton.OnClickAction(null, null);
		RunUntil(() => !credits.gameObject.activeSelf);
		Assert.Empty(EngineHost.Errors);
	}

	// ---- The game: the prefab tables as the boot scene loads them, and a new game in slot 1 ----

	// The prefab tables as the boot scene loads them, then a new game in slot 1.
	GameController NewGame()
	{
		LoadPrefabs(false);
		GameController game = GameController.GetInstance();
		game.NewGame("Game1", 1);
		return game;
	}

	// ---- The shop ----

	// The shop screen's GUI as the menu scene holds it: the shop buttons, the items panel with a
	// scroll per shop, the buy panel, and the 3D shop's character whose hand shows the item.
	ShopControllerGUI ShopScreen()
	{
		Prefab("Views/ShopSlot", Node("ShopSlot", Sg("ShopSlotButton", Ref("iconButton", "Icon") + Ref("priceSign", "Sign") + Ref("priceLabel", "Price") +
				Ref("iconCover", "Cover") + Tex("soldIcon") + Tex("priceSignNormalTexture") + Tex("priceSignDisabledTexture") + Tex("imageTexture")),
			Button("Icon"), Image("Sign"), Label("Price"), Image("Cover")));
		string shop = "{{\"type\":\"Shop\",\"fields\":{{\"type\":\"{0}\",\"prefabShopSlotButton\":{{\"asset\":\"Views/ShopSlot\"}}}}}}";
		string scroll = Sg("SGScroll", ",\"items\":[]");
		GameObject view = Prefab("Views/Shop", Node("ShopGUI",
			Sg("SGImage", Tex("imageTexture")) + "," + Comp("ShopControllerGUI", Ref("shopGORoot3D", "Shop3D") + Ref("shopController3D", "Shop3D") +
				Ref("menuBox", "Menu") + Ref("potionShopButton", "Menu/Potions") + Ref("arrowShopButton", "Menu/Arrows") + Ref("bracerShopButton", "Menu/Bracers") +
				Ref("bowsShopButton", "Menu/Bows") + Ref("shopGuiBox", "") + Ref("backButton", "Back") + Ref("moneyButton", "Money") + Ref("moneyLabel", "MoneyLabel") +
				Ref("itemsPanel", "Items") + Ref("buyPanel", "BuyPanel") + Refs("scrollsTransformArray", "Items/Potions", "Items/Arrows", "Items/Bracers", "Items/Bows") +
				Refs("shopArray", "Items/Potions", "Items/Arrows", "Items/Bracers", "Items/Bows") + ",\"sandwichInitPos\":{},\"sandwichEndPos\":{},\"lockedMessageInitPos\":{},\"lockedMessageEndPos\":{}"),
			Node("Menu", Sg("SGSelectionBox", Tex("imageTexture")) + "," + Anim("SGMoveAnimation", "showM") + "," + Anim("SGMoveAnimation", "hideM"),
				Button("Potions", ",\"selectable\":true"), Button("Arrows", ",\"selectable\":true"), Button("Bracers", ",\"selectable\":true"), Button("Bows", ",\"selectable\":true")),
			Button("Back"), Button("Money"), Label("MoneyLabel"),
			Node("Items", Sg("SGImage", Tex("imageTexture")) + "," + Anim("SGMoveAnimation", "showM") + "," + Anim("SGMoveAnimation", "hideM"),
				Node("Potions", scroll + "," + string.Format(shop, "POTION_SHOP")), Node("Arrows", scroll + "," + string.Format(shop, "ARROW_SHOP")),
				Node("Bracers", scroll + "," + string.Format(shop, "BRACER_SHOP")), Node("Bows", scroll + "," + string.Format(shop, "BOW_SHOP"))),
			Node("BuyPanel", Sg("ShopBuyPanel", Tex("imageTexture") + Ref("buyPanelObjectName", "BuyPanel/Name") + Ref("buyPanelObjectPrice", "BuyPanel/Price") +
					Ref("buyPanelObjectDescriptionScroll", "BuyPanel/Description") + Ref("buyPanelObjectDescription", "BuyPanel/Description/Text") + Ref("buyButton", "BuyPanel/Buy") +
					Ref("cancelButton", "BuyPanel/Cancel") + Ref("quantityLabel", "BuyPanel/Quantity") + Ref("plusButton", "BuyPanel/Plus") + Ref("lessButton", "BuyPanel/Less")) + "," +
					Anim("SGMoveAnimation", "showM") + "," + Anim("SGMoveAnimation", "hideM"),
				Label("Name"), Label("Price"), Node("Description", scroll, Label("Text")), Button("Buy"), Button("Cancel"), Label("Quantity"), Button("Plus"), Button("Less")),
			Node("Shop3D", Comp("ShoppingController", Ref("character", "Shop3D/Character") + Ref("characterWayPoints", "Shop3D/Points") + Ref("characterMover", "Shop3D/Character") +
					Ref("shopMoveController", "Shop3D/Move")),
				Node("Character", Comp("CharacterShop", Ref("parentBow", "Shop3D/Character/Bow") + Ref("parentBracerDer", "Shop3D/Character/BracerR") +
						Ref("parentBracerIzq", "Shop3D/Character/BracerL") + Ref("parentDamagePotion", "Shop3D/Character/Damage") +
						Ref("parentHealthPotion", "Shop3D/Character/Health") + Ref("parentArrowLarge", "Shop3D/Character/Arrow")) + "," + Comp("LinearMove"),
					Node("Model", Comp("Animation")), Node("Bow", "", Node("HorusBow", "")), Node("BracerR", ""), Node("BracerL", ""),
					Node("Damage", "", Node("FirePotion", "")), Node("Health", ""), Node("Arrow", "")),
				Node("Points", Comp("ShoppingArmPoints", ",\"armTransform\":[{\"ref\":\"Shop3D/Points/From\"},{\"ref\":\"Shop3D/Points/To\"}]"),
					Node("From", ""), Node("To", "")),
				// The camera that slides from shop to shop, one point a shop.
				Node("Move", Comp("ShoppingMoveController", Ref("shopsRoot", "Shop3D/Move/Shops") + Ref("pathMover", "Shop3D/Move/Camera") + Ref("zoomPoints", "Shop3D/Move/Camera")),
					Node("Shops", "", Node("Potions", ""), Node("Arrows", ""), Node("Bracers", ""), Node("Bows", "")),
					Node("Camera", Comp("PathMover", ",\"maxSpeed\":5" + Ref("moveableObject", "Shop3D/Move/Camera")) + "," +
						Comp("PathPoints", ",\"points\":[{\"x\":0},{\"x\":10},{\"x\":20},{\"x\":30}]"))))));
		ShopControllerGUI gui = SGUtils.CreateSGObject<SGImage>("ShopGUI", view).GetComponent<ShopControllerGUI>();
		gui.transform.parent = controller.transform;
		gui.GetComponent<SGImage>().Init();
		gui.Init();
		EngineHost.Frame(0.02f);
		return gui;
	}

	static ShopSlotButton Slot(Shop shop, string item)
	{
		foreach (ShopSlotButton slot in shop.GetComponentsInChildren<ShopSlotButton>(true)) {
			if (slot.slotItemObject.name == item) {
				return slot;
			}
		}
		return null;
	}

	// Taps the slot's icon and buys from the buy panel it opens.
	void Buy(ShopControllerGUI gui, ShopSlotButton slot, int extra = 0)
	{
		slot.iconButton.OnClickAction(null, null);
		for (int i = 0; i < extra; i++) {
			gui.buyPanel.plusButton.OnTouchDownAction(null);
			gui.buyPanel.plusButton.OnTouchUpAction(null);
		}
		RunUntil(() => gui.buyPanel.isBuyPanelShowed);
		Assert.False(gui.buyPanel.buyButton.properties.disabled);
		gui.buyPanel.buyButton.OnClickAction(null, null);
		RunUntil(() => !gui.buyPanel.isBuyPanelShowed);
	}

	[Fact]
	public void BuyingAnItemAndPotionsFromTheShopDebitsTheMoneyAndPutsThemInTheInventory()
	{
		GameController game = NewGame();
		game.SetStageFinished("Level01", 0, 0, 3300, false, GameController.DIFFICULT.EASY);
		game.addToAvailableInShop(Item.TYPE.HORUS_BOW, Item.GLOBAL_TYPE.BOW);
		ShopControllerGUI gui = ShopScreen();
		Shop potions = gui.shopArray[0], bows = gui.shopArray[3];
		potions.Init();
		bows.Init();
		// The starting bow is not for sale.
		Assert.Null(Slot(bows, "BoneBow"));

		Buy(gui, Slot(bows, "HorusBow"));
		Assert.Equal(300, game.getMoney());
		Assert.True(game.Inventory.ContainsKey(Item.TYPE.HORUS_BOW));
		Assert.Equal(ShopSlotButton.STATE.SOLD, Slot(bows, "HorusBow").state);
		Assert.Equal("300", gui.moneyLabel.text);

		// Two potions at 100 each; the quantity picker is the buy panel's plus button.
		Buy(gui, Slot(potions, "HealthPotion"), 1);
		Assert.Equal(100, game.getMoney());
		Assert.Equal(2, game.getPotionQuantity(Potion.TYPE.HEALTH));

		// The purchases are saved with the slot.
		PersistenceManager.ResetPersistenceManager();
		game.LoadGame(1);
		Assert.Equal(100, game.getMoney());
		Assert.True(game.Inventory.ContainsKey(Item.TYPE.HORUS_BOW));
		Assert.Equal(Item.TYPE.HORUS_BOW, game.getBowDefault().GetComponent<Item>().type);
		Assert.Equal(2, game.getPotionQuantity(Potion.TYPE.HEALTH));
		Assert.Empty(EngineHost.Errors);
	}

	// The shop's rule: the buy button is off for what the money does not cover, and the potion
	// quantity stops at what the money covers.
	[Fact]
	public void TheShopSellsOnlyWhatTheMoneyCovers()
	{
		GameController game = NewGame();
		game.SetStageFinished("Level01", 0, 0, 250, false, GameController.DIFFICULT.EASY);
		game.addToAvailableInShop(Item.TYPE.HORUS_BOW, Item.GLOBAL_TYPE.BOW);
		ShopControllerGUI gui = ShopScreen();
		Shop potions = gui.shopArray[0], bows = gui.shopArray[3];
		potions.Init();
		bows.Init();

		Slot(bows, "HorusBow").iconButton.OnClickAction(null, null);
		Assert.True(gui.buyPanel.buyButton.properties.disabled);

		Slot(potions, "HealthPotion").iconButton.OnClickAction(null, null);
		for (int i = 0; i < 3; i++) {
			gui.buyPanel.plusButton.OnTouchDownAction(null);
			gui.buyPanel.plusButton.OnTouchUpAction(null);
		}
		Assert.Equal("2", gui.buyPanel.quantityLabel.text);
		Assert.Equal("200", gui.buyPanel.buyPanelObjectPrice.text);
		Assert.False(gui.buyPanel.buyButton.properties.disabled);
	}

	// Buy-all: every bow on sale at the pack's one price, the bought buttons sold, and saved.
	[Fact]
	public void BuyAllBuysEveryItemOnSaleForThePacksPriceAndIsSaved()
	{
		GameController game = NewGame();
		game.SetStageFinished("Level01", 0, 0, 2800, false, GameController.DIFFICULT.EASY);
		game.addToAvailableInShop(Item.TYPE.HORUS_BOW, Item.GLOBAL_TYPE.BOW);
		ShopControllerGUI gui = ShopScreen();
		Shop bows = gui.shopArray[3];
		bows.Init();

		Buy(gui, Slot(bows, "AllBows"));
		Assert.Equal(300, game.getMoney());
		Assert.True(game.Inventory.ContainsKey(Item.TYPE.HORUS_BOW));
		Assert.Equal(ShopSlotButton.STATE.SOLD, Slot(bows, "HorusBow").state);
		Assert.Equal(ShopSlotButton.STATE.SOLD, Slot(bows, "AllBows").state);

		PersistenceManager.ResetPersistenceManager();
		game.LoadGame(1);
		Assert.Equal(300, game.getMoney());
		Assert.True(game.Inventory.ContainsKey(Item.TYPE.HORUS_BOW));
		Assert.Empty(EngineHost.Errors);
	}

	// Buy-all of the bracers: with a bracer on sale the shop opens with every shop built (the
	// bows' after the bracers'), sells the bracers' pack, and its shops end as leaving ends them.
	[Fact]
	public void TheShopOpensWithABracerOnSaleAndBuysAllBracers()
	{
		GameController game = NewGame();
		game.SetStageFinished("Level01", 0, 0, 2300, false, GameController.DIFFICULT.EASY);
		game.addToAvailableInShop(Item.TYPE.HARD_LEATHER_BRACER, Item.GLOBAL_TYPE.BRACER);
		ShopControllerGUI gui = ShopScreen();
		Shop bracers = gui.shopArray[2], bows = gui.shopArray[3];

		gui.UpdateGUI(1);
		Assert.Equal(ShopSlotButton.STATE.LOCKED, Slot(bows, "HorusBow").state);
		Buy(gui, Slot(bracers, "AllBracers"));
		Assert.Equal(300, game.getMoney());
		Assert.True(game.Inventory.ContainsKey(Item.TYPE.HARD_LEATHER_BRACER));
		Assert.Equal(ShopSlotButton.STATE.SOLD, Slot(bracers, "HardLeatherBracer").state);

		// Leaving the shop ends every shop (NotifyEndShop, once its panel has slid out).
		foreach (Shop shop in gui.shopArray) {
			shop.End();
		}
		Assert.Empty(bracers.GetComponentsInChildren<ShopSlotButton>(true));
		Assert.Empty(EngineHost.Errors);
	}

	// ---- The menu scene: the screen controller with the map and the dark book ----

	ScreenControllerGUI MenuScene()
	{
		PlayerViews();
		Prefab("Views/Map", Node("Map", Sg("SGScroll", ",\"items\":[]"), Image("Level01"), Image("Level01Transition"), Image("Level02"), Image("Level02Transition")));

		Prefab("Views/BookCover", Node("BookCover", Sg("SGImage", Tex("imageTexture")) + "," + Anim("SGFadeAnimation", "show") + "," + Anim("SGFadeAnimation", "hide")));
		Prefab("Views/BookMenu", Node("BookMenu", Sg("SGImage", Tex("imageTexture")), Button("0_button_Enemies"), Button("1_button_Arrows"), Button("2_button_Towers"),
			Button("3_button_Bracers"), Button("4_button_Potions"), Button("5_button_Bows"), Button("6_button_BackButton")));
		Prefab("Views/BookItem", Node("BookItem", Sg("SGImage", Tex("imageTexture")), Node("0_item_Item", Sg("ItemBook", Tex("imageTexture"))), Node("1_item_Item", Sg("ItemBook", Tex("imageTexture")))));
		string[] kinds = { "Enemies", "Strategic", "Potions", "Arrows", "Bracers", "Bows" };
		string titles = "", scrolls = "", fields = "";
		foreach (string kind in kinds) {
			titles += (titles == "" ? "" : ",") + Image(kind);
			scrolls += (scrolls == "" ? "" : ",") + Node(kind, Sg("SGScroll", ",\"items\":[]"));
			fields += Ref("title" + kind, "Titles/" + kind) + Ref("scroll" + kind, "Scrolls/" + kind);
		}
		Prefab("Views/BookList", Node("BookList", Sg("BookListIPhone", Tex("imageTexture") + fields + Asset("bookItemPanelPrefab", "Prefabs/GUI/scenes/InitMenu/Book/BookItemPanel") + Asset("bookItemPrefab", "Views/BookItem") +
				Ref("tScrollParent", "Scrolls") + Ref("tTitleParent", "Titles") + Ref("backButton", "Back")),
			Node("Titles", Sg("SGImage", Tex("imageTexture")), titles), Node("Scrolls", Sg("SGImage", Tex("imageTexture")), scrolls), Button("Back")));

		GameObject view = Prefab("Views/Menus", Node("ScreenController", Sg("ScreenControllerGUI", Tex("imageTexture") + Ref("playerMenu", "Player") + Ref("bookMenu", "Book")),
			Node("Player", Sg("SGImage", Tex("imageTexture")) + "," + Comp("PlayerControllerGUI", Asset("levelInfoPanelPrefab", "Views/LevelInfo") + Asset("playerInfoPrefab", "Views/Info") +
					Asset("optionsPanelPrefab", "Views/OptionsPanel") + Asset("creditsPanelPrefab", "Views/Credits") +
					Asset("playerMenuPrefab", "Views/MapMenu") + Asset("playerBackButtonPrefab", "Views/MapBack") + Asset("playerMapPrefab", "Views/Map") +
					Asset("playerMapSkullPrefab", Marker("Skull", "SKULL")) + Asset("playerMapFlagPrefab", Marker("Flag", "FLAG"))) + Moves("showM", "hideM")),
			Node("Book", Sg("SGImage", Tex("imageTexture")) + "," + Comp("BookControllerGUI", Asset("bookMenuPrefab", "Views/BookMenu") + Asset("bookListIphonePrefab", "Views/BookList") +
					Asset("bookCoverPrefab", "Views/BookCover")) + Moves("showM", "hideM"))));

		// The map's levels: Level01 leads to Level02.
		GameObject second = new GameObject("Level_1");
		second.AddComponent<LevelDetail>().levelDetailInfo = new LevelDetail.LevelDetailInfo { logicName = "Level02", name = "LEVEL02", description = "LEVEL02_TEXT", nextLevels = new GameObject[0], enemies = new GameObject[0], minStarsToPlay = 1 };
		new GameObject("Level_0").AddComponent<LevelDetail>().levelDetailInfo = new LevelDetail.LevelDetailInfo { logicName = "Level01", name = "LEVEL01", description = "LEVEL01_TEXT", nextLevels = new GameObject[] { second }, enemies = new GameObject[0] };

		// The scene starts on the map, as the first UpdateMenuState does: every menu initialized,
		// the map filled (the save slot's button asks for it), shown and its menus slid in.
		ScreenControllerGUI screens = SGUtils.CreateSGObject<ScreenControllerGUI>("ScreenControllerGUI", view);
		screens.transform.parent = controller.transform;
		ScreenControllerGUI.state = ScreenControllerGUI.State.MAINMENU;
		// The service's message (if an earlier run got one) has been seen already.
		if (!string.IsNullOrEmpty(ValuesManager.GetServerMessage())) {
			PlayerPrefs.SetString("ServerMessage", ValuesManager.GetServerMessage());
		}
		PlayerControllerGUI map = screens.playerMenu;
		map.Init();
		screens.bookMenu.Init();
		screens.bookMenu.Hide();
		PlayerPrefs.SetInt(PlayerControllerGUI.UPDATE_MAP_PREFFKEY, 1);
		map.UpdateGUI();
		map.Show();
		map.PrepareMenusShow();
		map.ShowMenus();
		EngineHost.Frame(0.02f);
		return screens;
	}

	// The map shows a flag on the won level (its hardest difficulty, its stars) and a skull
	// on the next; the flag opens the level's panel, whose difficulty button cycles and whose go
	// button starts travelling to the level on the chosen difficulty.
	[Fact]
	public void TheMapShowsFlagsAndSkullsAndTheLevelPanelStartsTravellingOnTheChosenDifficulty()
	{
		GameController game = NewGame();
		game.SetStageFinished("Level01", 900, 2, 100, true, GameController.DIFFICULT.MEDIUM);
		ScreenControllerGUI screens = MenuScene();

		MapElementButton flag = Find<MapElementButton>(screens.playerMenu, "0_button_completedLevel");
		MapElementButton skull = Find<MapElementButton>(screens.playerMenu, "0_button_noCompletedLevel");
		Assert.Equal("Level01", flag.transform.parent.name);
		Assert.Equal("Level02", skull.transform.parent.name);
		Assert.Equal("MediumFlag", flag.element.imageTexture.name);
		// The level just won: its flag falls once the menus are in, then its stars light up.
		RunUntil(() => flag.stars[1].imageTexture.name == "FullStar");
		EngineHost.Frames(20, 0.02f);
		Assert.False(PlayerPrefs.HasKey("1lastWinGame"));
		Assert.Equal(new[] { "FullStar", "FullStar", "EmptyStar" }, Array.ConvertAll(flag.stars, star => star.imageTexture.name));

		flag.element.OnClickAction(null, null);
		LevelInfoPanel panel = Find<LevelInfoPanel>(screens.playerMenu, "6_box_loadLevelInfoMenu");
		Assert.True(panel.gameObject.activeSelf);
		Assert.True(panel.starsCollectedImages[1].gameObject.activeSelf);
		Assert.False(panel.starsCollectedImages[2].gameObject.activeSelf);
		Assert.True(panel.completeImageMedium.gameObject.activeSelf);

		// Medium -> Hard (allowed: Medium is complete), not completed there.
		panel.levelButton.OnClickAction(null, null);
		Assert.False(panel.completeImageHard.gameObject.activeSelf || panel.starsCollectedImages[0].gameObject.activeSelf);
		panel.goLevelButton.OnClickAction(null, null);
		RunUntil(() => ScreenControllerGUI.state == ScreenControllerGUI.State.ARMORSELECTION);
		Assert.Equal("Level01", LevelController.GetInstance().getLevelName());
		Assert.Equal(GameController.DIFFICULT.HARD, LevelController.GetInstance().GetDifficult());
		Assert.False(panel.gameObject.activeSelf);
	}

	// The map's rule: Hard is closed until Medium is complete; its go button shows the lock and
	// gives a message instead of travelling.
	[Fact]
	public void HardCannotBeChosenBeforeMediumIsComplete()
	{
		GameController game = NewGame();
		game.SetStageFinished("Level01", 500, 1, 50, true, GameController.DIFFICULT.EASY);
		ScreenControllerGUI screens = MenuScene();
		// The message panel, as the menu tutorial's activation sets it up (MenuTutorialState).
		TutorialGUIFactory.Init();
		MapElementButton flag = Find<MapElementButton>(screens.playerMenu, "0_button_completedLevel");
		Assert.Equal("EasyFlag", flag.element.imageTexture.name);

		flag.element.OnClickAction(null, null);
		LevelInfoPanel panel = Find<LevelInfoPanel>(screens.playerMenu, "6_box_loadLevelInfoMenu");
		panel.levelButton.OnClickAction(null, null);
		Assert.Equal("GoLocked", panel.goLevelButton.imageTexture.name);
		panel.goLevelButton.OnClickAction(null, null);
		EngineHost.Frames(10, 0.02f);
		Assert.Equal(ScreenControllerGUI.State.MAINMENU, ScreenControllerGUI.state);
		Assert.True(panel.gameObject.activeSelf);
		Assert.NotNull(GameObject.Find("MessagePanel_Tutorial"));

		// Back on Easy the level can be played.
		panel.levelButton.OnClickAction(null, null);
		panel.goLevelButton.OnClickAction(null, null);
		RunUntil(() => ScreenControllerGUI.state == ScreenControllerGUI.State.ARMORSELECTION);
		Assert.Equal(GameController.DIFFICULT.EASY, LevelController.GetInstance().GetDifficult());
	}

	// From the map the book button slides the dark book in and the map out; the book's back
	// button slides them back.
	[Fact]
	public void TheScreensMoveFromTheMapToTheDarkBookAndBack()
	{
		NewGame();
		ScreenControllerGUI screens = MenuScene();
		GameObject map = screens.playerMenu.gameObject, book = screens.bookMenu.gameObject;

		Find<SGButton>(screens.playerMenu, "1_button_Book").OnClickAction(null, null);
		Assert.Equal(ScreenControllerGUI.State.BOOKMENU, ScreenControllerGUI.state);
		RunUntil(() => !map.activeSelf);
		Assert.True(book.activeSelf);

		Find<SGButton>(screens.bookMenu, "6_button_BackButton").OnClickAction(null, null);
		Assert.Equal(ScreenControllerGUI.State.MAINMENU, ScreenControllerGUI.state);
		RunUntil(() => !book.activeSelf);
		Assert.True(map.activeSelf);
		Assert.Empty(EngineHost.Errors);
	}

	// A list of the book shows the owned items unlocked and the others locked; an
	// unlocked one opens its page, a locked one a message.
	[Fact]
	public void TheDarkBookShowsOwnedItemsUnlockedAndOpensOnlyTheirPages()
	{
		NewGame();
		ScreenControllerGUI screens = MenuScene();
		screens.bookMenu.Show();

		Find<SGButton>(screens.bookMenu, "5_button_Bows").OnClickAction(null, null);
		RunUntil(() => Find<ItemBook>(screens.bookMenu, "1_item_Item") != null && Find<ItemBook>(screens.bookMenu, "1_item_Item").itemObject != null);
		ItemBook[] bows = Find<SGScroll>(screens.bookMenu, "Bows").GetComponentsInChildren<ItemBook>(true);
		ItemBook bone = Array.Find(bows, b => b.itemObject.name == "BoneBow"), horus = Array.Find(bows, b => b.itemObject.name == "HorusBow");
		Assert.True(bone.IsAvaible());
		Assert.False(horus.IsAvaible());
		Assert.Equal("BoneBow", bone.imageTexture.name);

		BookItemPanel page = Find<BookItemPanel>(screens.bookMenu, "2_box_Element");
		horus.OnClickAction(null, null);
		EngineHost.Frames(3, 0.02f);
		Assert.False(page.gameObject.activeSelf);
		bone.OnClickAction(null, null);
		RunUntil(() => page.gameObject.activeSelf);
		Assert.Equal("Bone Bow", page.bookElementName.text);
	}

	// Entering the shop from the map with three levels played shows the shop's
	// two tutorial messages (TryShopTutorial), each closed by a tap; then the money button opens the
	// shipped bank above the shop, and its back button closes it.
	[Fact]
	public void TheShopShowsItsTutorialWithThreeLevelsPlayedAndItsMoneyButtonOpensTheBank()
	{
		GameController game = NewGame();
		for (int i = 0; i < 3; i++) {
			game.AddPlayedLevel();
		}
		TutorialController.Instance.GameSlot = 1;
		TutorialController.Instance.Init();
		EngineHost.WwwHostMap["coins.example"] = "127.0.0.1:" + FreePort();
		ScreenControllerGUI screens = MenuScene();
		ShopControllerGUI shop = ShopScreen();
		shop.Hide();
		screens.shopMenu = shop;

		Find<SGButton>(screens.playerMenu, "0_button_Shop").OnClickAction(null, null);
		MessagePanel message = null;
		RunUntil(() => (message = TutorialMessage()) != null && !LoadingScreen.GetInstance().gameObject.activeSelf, 5f);
		Assert.Equal(ScreenControllerGUI.State.SHOP, ScreenControllerGUI.state);
		Assert.True(shop.gameObject.activeSelf);
		Assert.Equal(Lang.getText("TUTORIAL_SHOP_MESSAGE01_INTRODUCTION"), Text(message));
		string bank = Lang.getText("TUTORIAL_SHOP_MESSAGE02_BANK");
		TapUntil(message, () => Text(message) == bank);
		TapUntil(message, () => !message.gameObject.activeSelf);
		Assert.True(TutorialController.Instance.IsTutorialCompleted("shopTutorial"));

		// The money button takes taps once the shop's items have slid in.
		RunUntil(() => !shop.menuBox.IsLocked());
		shop.moneyButton.OnClickAction(null, null);
		RunUntil(() => screens.bankPanel != null && BoxIn(screens.bankPanel.FindChild<SGImage>("0_box_Bank"), "movein"));
		Assert.True(screens.bankPanel.properties.priority > TopPriority(shop));
		screens.bankPanel.backButton.OnClickAction(null, null);
		RunUntil(() => !screens.bankPanel.gameObject.activeSelf);

		// Back leaves the shop (and its 3D path's listeners) for the map.
		shop.backButton.OnClickAction(null, null);
		RunUntil(() => screens.playerMenu.gameObject.activeSelf && !shop.gameObject.activeSelf && !LoadingScreen.GetInstance().gameObject.activeSelf);
		Assert.Empty(EngineHost.Errors);
	}
}
