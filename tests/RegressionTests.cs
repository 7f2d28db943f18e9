// Tests of rules the game's jobs rest on, grouped by what they touch, through the project's
// classes on the engine stand-in.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;
using static LevelScene;

public class RegressionTests : IDisposable
{
	readonly string resourcesPath = EngineHost.ResourcesPath;
	readonly string folder = Path.Combine(Path.GetTempPath(), "regressiontests-" + Guid.NewGuid().ToString("N"));

	public void Dispose()
	{
		// The tutorial's arrows are kept in a static list; emptied, the next Init makes new ones.
		TutorialGUIFactory.DestroyTutorialArrow();
		EngineHost.ResourcesPath = resourcesPath;
		EngineHost.Reset();
		if (Directory.Exists(folder)) {
			Directory.Delete(folder, true);
		}
	}

	// A boss whose pool of effects is set by the test, as its Start would find it in a level.
	class PooledBoss : FinalBossIAController
	{
		public void UsePool(PoolFX pool)
		{
			poolFX = pool;
		}
	}

	// A sound controller with no bags, added while its object is inactive so Awake sees them.
	static SoundController SilentSound(GameObject inactive)
	{
		SoundController sound = inactive.AddComponent<SoundController>();
		sound.clipGroup = new SoundController.SoundClipList[0];
		return sound;
	}

	// ---- Damage ----

	// The shipped barricade, built on a spot, shows its more damaged model after a hit, and at
	// zero health it gives the spot back and is removed.
	[Fact]
	public void BarricadeShowsItsDamagedModelAndIsRemovedAtZeroHealth()
	{
		EngineHost.Reset();
		MenuScene.LoadPrefabs(false);
		GameObject spot = new GameObject("BaseElement");
		spot.SetActive(false);
		BoxCollider spotCollider = spot.AddComponent<BoxCollider>();
		spotCollider.enabled = false;
		BaseElement baseElement = spot.AddComponent<BaseElement>();

		// As BaseElement.CreateElement places it.
		GameObject go = (GameObject)UnityEngine.Object.Instantiate(PrefabManager.Instance.GetPrefabStrategic(StrategicObject.TYPE.BARRICADE), Vector3.zero, Quaternion.identity);
		go.GetComponent<StrategicObject>().SetBaseElement(baseElement);
		go.GetComponent<StrategicObject>().SetFinishPos(Vector3.zero);
		BarricadeLogic barricade = go.GetComponent<BarricadeLogic>();
		GameObject whole = go.transform.Find("Model/Entera").gameObject;
		GameObject broken = go.transform.Find("Model/Rota").gameObject;
		EngineHost.Frame(0.02f);

		barricade.Attacked(60);
		Assert.False(whole.activeSelf);
		Assert.True(broken.activeSelf);

		barricade.Attacked(40);
		EngineHost.Frames(20, 0.02f);
		Assert.True(spotCollider.enabled);
		Assert.True(go == null);
		Assert.Empty(EngineHost.Errors);
	}

	// A stun reaches the moving boss, and when it runs out the boss moves on.
	[Fact]
	public void StunStopsTheMovingBossUntilItRunsOut()
	{
		EngineHost.Reset();
		GameObject go = new GameObject("EnemyFinalBoss");
		go.SetActive(false);
		PooledBoss boss = go.AddComponent<PooledBoss>();
		boss.enabled = false;
		boss.soundController = SilentSound(go);
		go.SetActive(true);
		GameObject pool = new GameObject("PoolFX");
		new GameObject("cache").transform.parent = pool.transform;
		PoolFX poolFX = pool.AddComponent<PoolFX>();
		poolFX.effectList = new GameObject[0];
		boss.UsePool(poolFX);
		EngineHost.Frame(0.1f);

		boss.state = EnemyIAController.ENEMY_STATE.MOVE_LICH;
		boss.ChangeStateTo(EnemyIAController.ENEMY_STATE.STUN);
		Assert.Equal(EnemyIAController.ENEMY_STATE.STUN, boss.state);

		boss.EvaluateStunned();
		boss.EvaluateStunned();
		Assert.Equal(EnemyIAController.ENEMY_STATE.MOVE_LICH, boss.state);
		Assert.Empty(EngineHost.Errors);
	}

	// ---- Health ----

	// Without the difficulty's health factor saved, an enemy starts with its prefab health
	// scaled by the default factor (1.25 on hard), not with none.
	[Fact]
	public void EnemyWithoutSavedHealthFactorStartsWithItsScaledPrefabHealth()
	{
		EngineHost.Reset();
		EngineHost.DataPath = Path.Combine(Path.GetTempPath(), "regressions-" + Guid.NewGuid().ToString("N"));
		LevelController.ResetStageController();
		Assert.Equal(GameController.DIFFICULT.HARD, LevelController.GetInstance().GetDifficult());
		new GameObject("PointCartelPool");

		GameObject go = new GameObject("Vikingo");
		go.SetActive(false);
		go.AddComponent<EnemyInfo>().drop = new EnemyInfo.Drop();
		EnemyIAController enemy = go.AddComponent<EnemyIAController>();
		enemy.health = 100;
		go.SetActive(true);
		EngineHost.Frame(0.02f);

		Assert.Equal(125f, enemy.health);
		Assert.Empty(EngineHost.Errors);
	}

	// ---- The tutorial ----

	// The GUI's clock (SGTime) reads real time, so its animations need frames that take some.
	static void RealFrames(int n)
	{
		for (int i = 0; i < n; i++) {
			System.Threading.Thread.Sleep(10);
			EngineHost.Frame(0.01f);
		}
	}

	// A tutorial message, once it has slid out, turns off its own panel and leaves the
	// sandwich panel alone.
	[Fact]
	public void HiddenTutorialMessageTurnsOffItsOwnPanelOnly()
	{
		// The shipped panels and arrows, as TutorialGUIFactory loads them.
		EngineHost.Reset();
		EngineHost.SetScreen(1136, 640);
		new GameObject("SGController").AddComponent<SGController>();
		EngineHost.Frame(0.02f);
		TutorialGUIFactory.Init();
		GameObject sandwich = GameObject.Find("SandwichPanel_Tutorial");
		Assert.True(sandwich.activeSelf);

		GUIMessageData data = GUIMessageData.Create(0.1f, 0.1f, false);
		data.forceText = "G";
		bool ended = false;
		TutorialGUIFactory.ShowMessage(data, null, null, () => ended = true);
		GameObject message = GameObject.Find("MessagePanel_Tutorial");
		Assert.True(message.activeSelf);
		RealFrames(30);

		TutorialGUIFactory.HideMessage();
		RealFrames(30);
		Assert.True(ended);
		Assert.False(message.activeSelf);
		Assert.True(sandwich.activeSelf);
		Assert.Empty(EngineHost.Errors);
	}

	// ---- Buying and saving ----

	static GameObject ShopItem<T>(Item.TYPE type, int price) where T : Item
	{
		GameObject go = new GameObject(type.ToString());
		go.SetActive(false);
		T item = go.AddComponent<T>();
		item.type = type;
		item.globalType = Item.GLOBAL_TYPE.ARROW;
		item.price = price;
		go.AddComponent<ObjectGuiInfo>();
		return go;
	}

	// Buy-all buys the items on sale, marks their slots sold, charges the pack's price once
	// and leaves the locked items locked; and the purchase is saved.
	[Fact]
	public void BuyAllSellsTheItemsOnSaleLeavesTheLockedOnesLockedAndIsSaved()
	{
		EngineHost.Reset();
		EngineHost.DataPath = Path.Combine(folder, "data");
		PersistenceManager.ResetPersistenceManager();
		// The shipped font and achievement popup.
		TextAsset font = (TextAsset)Resources.Load("FontData/GuiFont");
		EngineHost.SetScreen(1136, 640);
		SGController controller = new GameObject("SGController").AddComponent<SGController>();
		EngineHost.Frame(0.02f);

		GameObject managerObject = new GameObject("PrefabManager");
		PrefabLoad[] loaders = PrefabLoaders(managerObject);
		loaders[(int)PrefabManager.GameElement.ARROW].prefabList.Add(ShopItem<Arrow>(Item.TYPE.NORMAL_0, 10));
		loaders[(int)PrefabManager.GameElement.ARROW].prefabList.Add(ShopItem<Arrow>(Item.TYPE.FIRE, 100));
		loaders[(int)PrefabManager.GameElement.ARROW].prefabList.Add(ShopItem<Arrow>(Item.TYPE.ICE, 200));
		PrefabManager manager = managerObject.AddComponent<PrefabManager>();
		manager.Init();
		manager.LoadAllPrefabsInEditor();

		GameController game = GameController.GetInstance();
		game.NewGame("Game1", 1);
		game.SetStageFinished("Level01", 0, 0, 1000, false, GameController.DIFFICULT.EASY);
		game.addToAvailableInShop(Item.TYPE.FIRE, Item.GLOBAL_TYPE.ARROW);

		// The slot button prefab.
		ShopSlotButton slotPrefab = Gui<ShopSlotButton>("ShopSlotButton", null);
		slotPrefab.iconButton = Gui<SGButton>("icon", slotPrefab.transform);
		slotPrefab.priceSign = Gui<SGImage>("priceSign", slotPrefab.transform);
		slotPrefab.priceLabel = Gui<SGLabel>("price", slotPrefab.transform);
		slotPrefab.priceLabel.fontAsset = font;
		slotPrefab.iconCover = Gui<SGImage>("cover", slotPrefab.transform);
		slotPrefab.gameObject.SetActive(false);

		ShopControllerGUI shopGUI = Gui<SGImage>("ShopGUI", controller.transform).gameObject.AddComponent<ShopControllerGUI>();
		shopGUI.moneyLabel = Gui<SGLabel>("money", shopGUI.transform);
		shopGUI.moneyLabel.fontAsset = font;
		SGScroll scroll = Gui<SGScroll>("ArrowShop", shopGUI.transform);
		Shop shop = scroll.gameObject.AddComponent<Shop>();
		shop.type = Shop.TYPE.ARROW_SHOP;
		shop.prefabShopSlotButton = slotPrefab.gameObject;
		shop.Init();
		Assert.Single(shop.unlockedItemsList);
		Assert.Single(shop.lockedItemsList);

		// The pack's slot, as the bow and bracer shops make it, calls the shop's buy-all.
		ShopSlotButton buyAll = ((GameObject)UnityEngine.Object.Instantiate(slotPrefab.gameObject)).GetComponent<ShopSlotButton>();
		GameObject pack = ShopItem<Item>(Item.TYPE.ALL_BRACERS, 250);
		pack.GetComponent<Item>().globalType = Item.GLOBAL_TYPE.SPECIAL;
		buyAll.SetItem(pack);
		buyAll.specialSelectedAction = shop.SetBuyAll;
		buyAll.BuySpecial();

		Assert.Equal(750, game.getMoney());
		Assert.True(game.Inventory.ContainsKey(Item.TYPE.FIRE));
		Assert.False(game.Inventory.ContainsKey(Item.TYPE.ICE));
		foreach (ShopSlotButton slot in scroll.GetComponentsInChildren<ShopSlotButton>(true)) {
			Item item = slot.slotItemObject.GetComponent<Item>();
			Assert.Equal(item.type == Item.TYPE.ICE ? ShopSlotButton.STATE.LOCKED : ShopSlotButton.STATE.SOLD, slot.state);
		}
		Assert.Equal(ShopSlotButton.STATE.SOLD, buyAll.state);

		// The save is written on a worker thread: the slot is read back until it holds the purchase.
		bool saved = false;
		for (int i = 0; i < 150 && !saved; i++) {
			System.Threading.Thread.Sleep(20);
			PersistenceManager.ResetPersistenceManager();
			game.LoadGame(1);
			saved = game.Inventory.ContainsKey(Item.TYPE.FIRE);
		}
		Assert.True(saved);
		Assert.Equal(750, game.getMoney());
		Assert.Empty(EngineHost.Errors);
	}
}
