// Tests of the outside services (the values web service, the app store, analytics),
// through the project's classes on the engine stand-in, with the values service stand-in running
// on a free loopback port.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;
using static MenuScene;

public class ServicesTests
{
	// The documents the service serves; the values are not the game's defaults.
	const string Data = @"{
  ""/values.php"": {
    ""potions"": { ""StaminaPotion"": 120 },
    ""arrows"": { ""FireArrow"": 450 },
    ""bows"": { ""HorusBow"": 3100 },
    ""bracers"": {},
    ""enemysHealth"": [2, 1.5, 0.5],
    ""rechargeStamina"": [0.5,0.5,0.5,0.5,0.5,0.5,0.5,0.5,0.5,0.5,0.5,0.5,0.5,0.5,0.5,0.5,0.5,0.5,0.5,0.5,0.5,0.5,0.5,0.5],
    ""rechargeStaminaMedium"": [0.7,0.7,0.7,0.7,0.7,0.7,0.7,0.7,0.7,0.7,0.7,0.7,0.7,0.7,0.7,0.7,0.7,0.7,0.7,0.7,0.7,0.7,0.7,0.7],
    ""rechargeStaminaHard"": [0.9,0.9,0.9,0.9,0.9,0.9,0.9,0.9,0.9,0.9,0.9,0.9,0.9,0.9,0.9,0.9,0.9,0.9,0.9,0.9,0.9,0.9,0.9,0.9],
    ""dropPercentage"": [20, 15, 5],
    ""message"": ""New arrows in the market"",
    ""enemyThrowDamageHard"": 1.5
  },
  ""/webservice.php"": { ""coins"": [11, 22, 33, 44, 55, 66] }
}";

	// A fresh engine and data folder, the hosts of the game's URLs pointed at a loopback port and,
	// when asked, the values service stand-in serving Data (or the given documents) there.
	static ValuesServer Fresh(bool serviceUp, string data = Data)
	{
		string dir = Path.Combine(Path.GetTempPath(), "services-" + Guid.NewGuid().ToString("N"));
		FreshEngine(dir);
		int port = FreePort();
		EngineHost.WwwHostMap["values.example"] = "127.0.0.1:" + port;
		EngineHost.WwwHostMap["coins.example"] = "127.0.0.1:" + port;
		if (!serviceUp) {
			return null;
		}
		Directory.CreateDirectory(dir);
		File.WriteAllText(Path.Combine(dir, "values.json"), data);
		ValuesServer server = new ValuesServer(port, Path.Combine(dir, "values.json"));
		server.Start();
		return server;
	}

	// The prefab tables as the boot scene loads them, with a fire arrow, a bow and a potion.
	static void Prefabs()
	{
		List<GameObject>[] lists = Tables();
		lists[(int)PrefabManager.GameElement.ARROW].Add(Prefab<Arrow>("FireArrow", (Arrow a) => { a.type = Item.TYPE.FIRE; a.price = 10; }));
		lists[(int)PrefabManager.GameElement.BOW].Add(Prefab<Bow>("HorusBow", (Bow b) => { b.type = Item.TYPE.HORUS_BOW; b.price = 10; }));
		lists[(int)PrefabManager.GameElement.POTION].Add(Prefab<Potion>("StaminaPotion", (Potion p) => { p.type = Potion.TYPE.STAMINA; p.price = 10; }));

		LoadTables(lists);
	}

	// Runs frames until the condition holds (the answer comes over the loopback) or 10 s pass.
	static void FramesUntil(Func<bool> done)
	{
		DateTime end = DateTime.Now.AddSeconds(10);
		while (!done() && DateTime.Now < end) {
			EngineHost.Frame(0.02f);
			Thread.Sleep(5);
		}
		Assert.True(done());
	}

	// The boot scene's ValuesManager, loading as InitScene starts it.
	static void LoadValues()
	{
		Prefabs();
		ValuesManager values = new GameObject("ValuesManager").AddComponent<ValuesManager>();
		values.PRICES_URL = "http://values.example/values.php";
		values.InitLoad();
		FramesUntil(() => PlayerPrefs.HasKey(ValuesManager.ENEMYSHEALTH_PREFIX + "HARD"));
	}

	static GameObject PrefabOf(PrefabManager.GameElement kind, Item.TYPE type)
	{
		return PrefabManager.Instance.GetPrefabItem(kind, type);
	}

	[Fact]
	public void ValuesManagerStoresTheServedValuesAndPrices()
	{
		ValuesServer server = Fresh(true);
		try {
			LoadValues();
		} finally {
			server.Stop();
		}

		Assert.Equal(2f, PlayerPrefs.GetFloat("HealthEnemy_HARD"));
		Assert.Equal(0.5f, PlayerPrefs.GetFloat("HealthEnemy_EASY"));
		Assert.Equal(0.5f, PlayerPrefs.GetFloat("ImproveRechargeStamina_Level01"));
		Assert.Equal(0.7f, PlayerPrefs.GetFloat("ImproveRechargeStamina_MEDIUMLevel12"));
		Assert.Equal(0.9f, PlayerPrefs.GetFloat("ImproveRechargeStamina_HARDLevel24"));
		Assert.Equal(20, PlayerPrefs.GetInt("PercentageDrop_HARD"));
		Assert.Equal(5, PlayerPrefs.GetInt("PercentageDrop_EASY"));
		Assert.Equal("New arrows in the market", ValuesManager.GetServerMessage());
		Assert.Equal(1.5f, ValuesManager.GetEnemyThrowDamageHard());
		// The prices, saved by prefab name and put on the prefabs.
		Assert.Equal(450, PlayerPrefs.GetInt("PRICE_FireArrow"));
		Assert.Equal(450, PrefabOf(PrefabManager.GameElement.ARROW, Item.TYPE.FIRE).GetComponent<Arrow>().price);
		Assert.Equal(3100, PrefabOf(PrefabManager.GameElement.BOW, Item.TYPE.HORUS_BOW).GetComponent<Bow>().price);
		Assert.Equal(120, PrefabManager.Instance.GetPrefabPotion(Potion.TYPE.STAMINA).GetComponent<Potion>().price);
	}

	[Fact]
	public void ValuesManagerStillPutsThePricesOnThePrefabsWhenAServedListIsShort()
	{
		ValuesServer server = Fresh(true, Data.Replace("[20, 15, 5]", "[20]"));
		try {
			LoadValues();
		} finally {
			server.Stop();
		}

		// What was stored before the short list stays, and the load ends on the local values.
		Assert.Equal(20, PlayerPrefs.GetInt("PercentageDrop_HARD"));
		Assert.Equal(450, PrefabOf(PrefabManager.GameElement.ARROW, Item.TYPE.FIRE).GetComponent<Arrow>().price);
	}

	[Fact]
	public void ValuesManagerFallsBackToLocalDefaultsWhenTheServiceIsDown()
	{
		Fresh(false);
		LoadValues();

		Assert.Equal(1.25f, PlayerPrefs.GetFloat("HealthEnemy_HARD"));
		Assert.Equal(0.75f, PlayerPrefs.GetFloat("HealthEnemy_EASY"));
		Assert.Equal(1f, PlayerPrefs.GetFloat("ImproveRechargeStamina_HARDLevel24"));
		Assert.Equal(8, PlayerPrefs.GetInt("PercentageDrop_EASY"));
		// The prefabs keep their own prices.
		Assert.False(PlayerPrefs.HasKey("PRICE_FireArrow"));
		Assert.Equal(10, PrefabOf(PrefabManager.GameElement.ARROW, Item.TYPE.FIRE).GetComponent<Arrow>().price);
	}

	[Fact]
	public void OpeningTheStoreTakesTheServedCoinAmounts()
	{
		ValuesServer server = Fresh(true);
		bool opened = false;
		Action onInit = () => { opened = true; };
		SkullStore.OnSuccesfulInit += onInit;
		try {
			SkullStore.Instance.StoreOpening();
			FramesUntil(() => opened);
		} finally {
			SkullStore.OnSuccesfulInit -= onInit;
			server.Stop();
		}

		int[] served = { 11, 22, 33, 44, 55, 66 };
		for (int i = 0; i < 6; i++) {
			Assert.Equal(served[i], SkullStore.Instance.SkullBankAssets.GetSkullCoinPack(i).coins);
			Assert.Equal(served[i], PlayerPrefs.GetInt(CoinWSManager.COIN_VALUE_ID_BASE + i));
		}
		Assert.Equal(1, PlayerPrefs.GetInt("CoinsFromWS"));
	}

	[Fact]
	public void OpeningTheStoreGoesOnWhenTheCoinsAnswerHoldsNoCoins()
	{
		ValuesServer server = Fresh(true, @"{ ""/webservice.php"": { ""message"": ""Back soon"" } }");
		int[] had = (int[])CoinWSManager.GetCoinsAmountArray().Clone();
		bool opened = false;
		Action onInit = () => { opened = true; };
		SkullStore.OnSuccesfulInit += onInit;
		SkullStore.OnFailedInit += onInit;
		try {
			SkullStore.Instance.StoreOpening();
			FramesUntil(() => opened);
		} finally {
			SkullStore.OnSuccesfulInit -= onInit;
			SkullStore.OnFailedInit -= onInit;
			server.Stop();
		}

		// The answer counts as a failed request: no error, and the packs keep the amounts they had.
		Assert.Empty(EngineHost.Errors);
		Assert.Equal(had, CoinWSManager.GetCoinsAmountArray());
		Assert.False(PlayerPrefs.HasKey("CoinsFromWS"));
	}

	[Fact]
	public void APackGivesItsCoinsOnlyWhenPaidAndIsSaved()
	{
		Fresh(false);
		GameController game = GameController.GetInstance();
		game.NewGame("Game1", 1);
		int bought = 0;
		Action onBuy = () => { bought++; };
		SkullStore.OnSuccesfulPackBuy += onBuy;
		SkullFlurry.StartSession();
		try {
			// The store stand-in answers unpaid.
			SkullStore.Instance.BuyPack(0);
			Assert.Equal(0, game.getMoney());
			Assert.Equal(0, bought);
			Assert.Equal("IAP_Cancel", FlurryAnalytics.Instance.events[FlurryAnalytics.Instance.events.Count - 1].name);

			Billing.paid = true;
			int coins = SkullStore.Instance.SkullBankAssets.GetSkullCoinPack(3).coins;
			SkullStore.Instance.BuyPack(3);
			Assert.Equal(coins, game.getMoney());
			Assert.Equal(1, bought);
			Assert.Equal(coins, game.HackMoneyControl(game.GetBySlot("1")));
			Assert.Equal("IAP_Success", FlurryAnalytics.Instance.events[FlurryAnalytics.Instance.events.Count - 1].name);
		} finally {
			Billing.paid = false;
			SkullStore.OnSuccesfulPackBuy -= onBuy;
			SkullFlurry.EndSession();
		}
	}

	[Fact]
	public void SkullFlurryLogsReachTheAnalyticsOnlyInASession()
	{
		List<FlurryAnalytics.LoggedEvent> events = FlurryAnalytics.Instance.events;
		SkullFlurry.StartSession();
		SkullFlurry.LogPlayLevel("Forest", "HARD");
		SkullFlurry.EndSession();
		SkullFlurry.LogGoToBattle();

		FlurryAnalytics.LoggedEvent last = events[events.Count - 1];
		Assert.Equal("Play_Forest", last.name);
		Assert.Equal(new string[] { "Difficult:HARD" }, last.parameters);
	}
}
