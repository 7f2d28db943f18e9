// Tests of the game's state and its saving (GameController, PersistenceManager), with the
// achievements and tutorial flags saved per slot, through the project's classes on the engine
// stand-in.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;
using static MenuScene;

/// <summary>
/// The class has no constructor; each test calls Fresh itself and so gets its own engine and data
/// folder.
/// </summary>
public class GameStateTests
{
	// A fresh engine and a fresh data folder: no saved game, no PlayerPrefs.
	static GameController Fresh()
	{
		FreshEngine(Path.Combine(Path.GetTempPath(), "gamestate-" + Guid.NewGuid().ToString("N")));

		// The prefab tables are filled before GameController.GetInstance is called.
		Prefabs();
		return GameController.GetInstance();
	}

	// Keeps the popup of the current achievements busy, so an unlock only queues its message.
	static void PopupBusy()
	{
		// GetInstance runs first, so the controller exists before its private static popup field
		// is read.
		AchievementController.GetInstance();
		object popup = typeof(AchievementController).GetField("achievementPopup", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
		object queue = typeof(AchievementPopup).GetField("achievementShowQueue", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(popup);
		Type data = typeof(AchievementPopup).GetNestedType("AchievementData", BindingFlags.NonPublic);
		// The queue's type is not known at compile time, so Enqueue is called through reflection,
		// with a default AchievementData made by Activator.
		queue.GetType().GetMethod("Enqueue").Invoke(queue, new object[] { Activator.CreateInstance(data) });
	}

	static GameObject ItemPrefab<T>(Item.TYPE type, Item.GLOBAL_TYPE globalType) where T : Item
	{
		// The prefab is named after the enum value, and the callback sets the item's type and
		// global type on it.
		return Prefab<T>(type.ToString(), (T item) => {
			item.type = type;
			item.globalType = globalType;
		});
	}

	// The prefab tables as the boot scene loads them: two bows, two bracers, every potion.
	static void Prefabs()
	{
		// Tables gives one list for each GameElement, indexed by the enum's int value.
		List<GameObject>[] lists = Tables();
		lists[(int)PrefabManager.GameElement.ARROW].Add(ItemPrefab<Arrow>(Item.TYPE.NORMAL_0, Item.GLOBAL_TYPE.ARROW));
		lists[(int)PrefabManager.GameElement.ARROW].Add(ItemPrefab<Arrow>(Item.TYPE.FIRE, Item.GLOBAL_TYPE.ARROW));
		lists[(int)PrefabManager.GameElement.BOW].Add(ItemPrefab<Bow>(Item.TYPE.BONE_BOW, Item.GLOBAL_TYPE.BOW));
		lists[(int)PrefabManager.GameElement.BOW].Add(ItemPrefab<Bow>(Item.TYPE.HORUS_BOW, Item.GLOBAL_TYPE.BOW));
		lists[(int)PrefabManager.GameElement.BRACER].Add(ItemPrefab<Bracer>(Item.TYPE.SOFT_LEATHER_BRACER, Item.GLOBAL_TYPE.BRACER));
		lists[(int)PrefabManager.GameElement.BRACER].Add(ItemPrefab<Bracer>(Item.TYPE.HARD_LEATHER_BRACER, Item.GLOBAL_TYPE.BRACER));
		lists[(int)PrefabManager.GameElement.TOWER].Add(Prefab<Towers>("FireTower", (Towers t) => { t.type = Towers.TYPE.FIRE_0; }));
		lists[(int)PrefabManager.GameElement.TOWER].Add(Prefab<Towers>("IceTower", (Towers t) => { t.type = Towers.TYPE.ICE_0; }));
		lists[(int)PrefabManager.GameElement.STRATEGIC].Add(Prefab<StrategicObject>("Barricade", (StrategicObject s) => { s.type = StrategicObject.TYPE.BARRICADE; }));
		// The seven potion types here are the seven potions a new game lists.
		foreach (Potion.TYPE type in new Potion.TYPE[] { Potion.TYPE.STAMINA, Potion.TYPE.ICE, Potion.TYPE.FIRE, Potion.TYPE.ELECTRIC, Potion.TYPE.POISON, Potion.TYPE.STUN, Potion.TYPE.EXPLOSIVE }) {
			lists[(int)PrefabManager.GameElement.POTION].Add(Prefab<Potion>(type.ToString(), (Potion p) => { p.type = type; }));
		}
		LoadTables(lists);
	}

	static bool Unlocked(string name)
	{
		// Achievements are looked up by their name key and cast, since the collection is untyped.
		return ((Achievement)AchievementController.GetInstance().GetAchievements()[name]).IsUnlocked();
	}

	// How the menu starts a new game in a slot (ScreenControllerGUI, INITMENU -> MAINMENU).
	static void NewGame(int slot)
	{
		GameController.GetInstance().NewGame("Game" + slot, slot);
		AchievementController.GetInstance().NewAchievements(slot);
		PopupBusy();
		TutorialController.Instance.Reset();
		// GameSlot is set before Init and Persist, so the tutorial flags are saved under this
		// slot.
		TutorialController.Instance.GameSlot = slot;
		TutorialController.Instance.Init();
		TutorialController.Instance.Persist();
	}

	// How the menu loads the game of a slot.
	static void LoadGame(int slot)
	{
		// Reset and Init rebuild the tutorial tree, so Load has states to set the saved flags on.
		TutorialController.Instance.Reset();
		TutorialController.Instance.Init();
		TutorialController.Instance.Load(slot);
		GameController.GetInstance().LoadGame(slot);
		AchievementController.GetInstance().Load(slot);
	}

	[Fact]
	public void NewGameHasTheStartingItemsAndIsFoundBySlot()
	{
		GameController game = Fresh();
		Assert.Null(game.GetBySlot("1"));

		NewGame(1);

		PersistenceManager.PersistantObject data = game.GetBySlot("1");
		Assert.NotNull(data);
		Assert.Null(game.GetBySlot("2"));
		// What the slot button shows.
		Assert.Equal(1, game.GetLevel(int.Parse((string)data.Get("pointsExp"))));
		// A new game's money passes the control, and it is 0.
		Assert.Equal(0, game.HackMoneyControl(data));

		// The item dictionaries are keyed by prefab; a new game owns one arrow, one bow and one
		// bracer.
		Assert.Equal(new GameObject[] { game.GetPrefab(PrefabManager.GameElement.ARROW, Item.TYPE.NORMAL_0) }, new List<GameObject>(game.GetArrows().Keys).ToArray());
		Assert.Equal(new GameObject[] { game.GetPrefab(PrefabManager.GameElement.BOW, Item.TYPE.BONE_BOW) }, new List<GameObject>(game.GetBows().Keys).ToArray());
		Assert.Equal(new GameObject[] { game.GetPrefab(PrefabManager.GameElement.BRACER, Item.TYPE.SOFT_LEATHER_BRACER) }, new List<GameObject>(game.GetBracers().Keys).ToArray());
		Assert.Equal(Item.TYPE.BONE_BOW, game.getBowDefault().GetComponent<Bow>().type);
		Assert.Equal(Item.TYPE.SOFT_LEATHER_BRACER, game.getBracerDefault().GetComponent<Bracer>().type);
		Assert.Equal(0, game.getCarcajSlot());
		// The tower dictionary lists every tower prefab with an owned flag; FIRE_0 is listed but
		// not owned.
		Assert.False(game.GetTowers()[game.GetPrefab(Towers.TYPE.FIRE_0)]);
		// Every potion is listed, with none owned.
		Assert.Equal(7, game.GetPotions().Count);
		Assert.All(game.GetPotions().Values, (object count) => Assert.Equal(0, (int)count));
	}

	[Fact]
	public void WhatIsPersistedComesBackAfterResetAndLoad()
	{
		GameController game = Fresh();
		NewGame(1);
		game.SetStageFinished("Level01", 400, 2, 150, true, GameController.DIFFICULT.EASY);
		game.AddPlayedLevel();
		game.addToInventory(Item.TYPE.FIRE, Item.GLOBAL_TYPE.ARROW);
		game.addToAvailableInShop(Item.TYPE.HORUS_BOW, Item.GLOBAL_TYPE.BOW);
		game.addToInventory(Item.TYPE.HARD_LEATHER_BRACER, Item.GLOBAL_TYPE.BRACER);
		game.setBracerDefault(Item.TYPE.HARD_LEATHER_BRACER);
		game.addPotions(Potion.TYPE.FIRE, 3);
		game.addTowerToInventory(Towers.TYPE.FIRE_0);
		game.addStrategicToInventory(StrategicObject.TYPE.BARRICADE);
		game.addEnemy(EnemyIAController.ENEMY_TYPE.SMALL_GALO);
		game.addCarcajSlot();
		game.addCarcajSlot();
		game.AddHealthImprove(20);

		// Saves on worker threads while the main thread goes on changing and saving.
		for (int i = 0; i < 20; i++) {
			game.addPoints(10);
			game.CallPersist();
			game.Persist();
		}
		game.addPoints(10);
		game.CallPersist();

		// Another slot in memory, then the first one back from storage.
		NewGame(2);
		// Up to 100 tries, 20 ms apart, about 2 s in all. Each try empties the persistence cache,
		// so GetBySlot reads the stored record, and only a record holding the last total, 610,
		// ends the wait.
		bool saved = false;
		for (int i = 0; i < 100 && !saved; i++) {
			Thread.Sleep(20);
			PersistenceManager.ResetPersistenceManager();
			PersistenceManager.PersistantObject data = game.GetBySlot("1");
			saved = data != null && (string)data.Get("pointsExp") == "610";
		}
		Assert.True(saved);
		LoadGame(1);

		// The 150 gold of the won stage is the only money earned.
		Assert.Equal(150, game.getMoney());
		Assert.Equal(610, game.getPoints());
		Assert.Equal(1, game.PlayedLevels);
		Assert.Equal(2, game.GetStars());
		GameController.ScoreInfo score = game.GetScoreOf("Level01", GameController.DIFFICULT.EASY);
		Assert.True(score.complete);
		Assert.Equal(400, score.bestScore);
		Assert.Equal(150, score.gold);
		Assert.True((bool)((game.GetStages()["Level01"] as Hashtable)["EASY"] as Hashtable)["complete"]);
		Assert.True(game.Inventory.ContainsKey(Item.TYPE.FIRE));
		Assert.True(game.AvailableInShop.ContainsKey(Item.TYPE.HORUS_BOW));
		Assert.False(game.Inventory.ContainsKey(Item.TYPE.HORUS_BOW));
		Assert.Equal(Item.TYPE.HARD_LEATHER_BRACER, game.getBracerDefault().GetComponent<Bracer>().type);
		Assert.Equal(3, game.getPotionQuantity(Potion.TYPE.FIRE));
		Assert.True(game.GetTowers()[game.GetPrefab(Towers.TYPE.FIRE_0)]);
		Assert.False(game.GetTowers()[game.GetPrefab(Towers.TYPE.ICE_0)]);
		Assert.True(game.GetStrategic()[game.GetPrefab(StrategicObject.TYPE.BARRICADE)]);
		Assert.Equal(2, game.getCarcajSlot());
		// The health improvement of 20 is kept, and health reads 120 after the load.
		Assert.Equal(120, game.GetHealthCharacter());

		// The slot button's money; money changed outside the game does not match its control.
		PersistenceManager.PersistantObject record = game.GetBySlot("1");
		Assert.Equal(150, game.HackMoneyControl(record));
		// Writing money straight into the record bypasses the control value, so the control then
		// gives 0.
		record.Add("money", 99999);
		Assert.Equal(0, game.HackMoneyControl(record));
	}

	[Fact]
	public void ADeletedSlotIsEmptyAndTheOthersStay()
	{
		GameController game = Fresh();
		NewGame(1);
		NewGame(2);

		// The slot button's delete.
		AchievementController.GetInstance().Delete(1);
		game.DeleteBySlot("1");

		Assert.Null(game.GetBySlot("1"));
		// Slot 1 is still empty after the cache is emptied, so the deletion reached storage.
		PersistenceManager.ResetPersistenceManager();
		Assert.Null(game.GetBySlot("1"));
		Assert.NotNull(game.GetBySlot("2"));

		// Delete alone does not write: after a reset the record is read from storage again.
		PersistenceManager.GetInstance().Delete("game_slots", null);
		Assert.Null(game.GetBySlot("2"));
		PersistenceManager.ResetPersistenceManager();
		Assert.NotNull(game.GetBySlot("2"));
	}

	[Fact]
	public void SetStageFinishedKeepsTheBestAndCountsOnlyNewPoints()
	{
		GameController game = Fresh();
		NewGame(1);

		GameController.ScoreInfo never = game.GetScoreOf("Level05", GameController.DIFFICULT.HARD);
		Assert.False(never.complete);
		Assert.Equal(0, never.bestScore);

		// A loss still pays its coins, and nothing else.
		game.SetStageFinished("Level01", 300, 1, 40, false, GameController.DIFFICULT.EASY);
		Assert.Equal(40, game.getMoney());
		Assert.Equal(0, game.getPoints());
		Assert.False(game.IsLevelComplete("Level01"));
		Assert.False(PlayerPrefs.HasKey("1lastWinGame"));

		// Money 40 + 100 = 140; points 0 + 500 = 500.
		game.SetStageFinished("Level01", 500, 2, 100, true, GameController.DIFFICULT.EASY);
		Assert.Equal(140, game.getMoney());
		Assert.Equal(500, game.getPoints());
		Assert.True(game.IsLevelComplete("Level01"));
		Assert.True(game.IsLevelCompleteInDifficult("Level01", GameController.DIFFICULT.EASY));
		Assert.False(game.IsLevelCompleteInDifficult("Level01", GameController.DIFFICULT.MEDIUM));
		// The map shows the flag of the level just won.
		Assert.Equal("Level01", PlayerPrefs.GetString(game.GetSlotGame() + "lastWinGame"));

		// A worse score: no experience, the best stars and gold stay.
		game.SetStageFinished("Level01", 300, 3, 60, true, GameController.DIFFICULT.EASY);
		Assert.Equal(500, game.getPoints());
		GameController.ScoreInfo score = game.GetScoreOf("Level01", GameController.DIFFICULT.EASY);
		Assert.Equal(500, score.bestScore);
		Assert.Equal(3, score.stars);
		Assert.Equal(100, score.gold);
		Assert.Equal(200, game.getMoney());

		// A better score counts only what is above the best.
		game.SetStageFinished("Level01", 800, 1, 10, true, GameController.DIFFICULT.EASY);
		Assert.Equal(800, game.getPoints());
		Assert.Equal(3, game.GetScoreOf("Level01", GameController.DIFFICULT.EASY).stars);

		// Each difficulty has its own best score and stars.
		game.SetStageFinished("Level01", 200, 2, 0, true, GameController.DIFFICULT.MEDIUM);
		Assert.Equal(1000, game.getPoints());
		Assert.Equal(5, game.GetStars());
		Assert.Equal(2, game.GetLevel());
		Assert.Equal(0.5f, game.GetLevelPercentage());
	}

	[Fact]
	public void PurchasesDebitTheMoney()
	{
		GameController game = Fresh();
		NewGame(1);
		// A lost stage pays 1000 coins, giving money to spend.
		game.SetStageFinished("Level01", 0, 0, 1000, false, GameController.DIFFICULT.EASY);
		game.addToAvailableInShop(Item.TYPE.HORUS_BOW, Item.GLOBAL_TYPE.BOW);

		// 1000 − 300 = 700.
		game.BuyItem(Item.TYPE.HORUS_BOW, Item.GLOBAL_TYPE.BOW, 300);
		Assert.Equal(700, game.getMoney());
		Assert.True(game.Inventory.ContainsKey(Item.TYPE.HORUS_BOW));
		// Bought, it is no longer on sale.
		Assert.False(game.AvailableInShop.ContainsKey(Item.TYPE.HORUS_BOW));

		// The price is the total for both potions: 700 − 100 = 600.
		game.BuyPotion(Potion.TYPE.ICE, 2, 100);
		Assert.Equal(600, game.getMoney());
		Assert.Equal(2, game.getPotionQuantity(Potion.TYPE.ICE));

		// Buy-all: each item at 0, then the pack's price.
		game.BuyItem(Item.TYPE.HARD_LEATHER_BRACER, Item.GLOBAL_TYPE.BRACER, 0);
		game.QuitMoney(250);
		Assert.Equal(350, game.getMoney());
	}

	[Fact]
	public void TheGamesChangesUnlockTheAchievementsReadingIt()
	{
		GameController game = Fresh();
		NewGame(1);

		// 14999 coins in total do not unlock it; one more coin, making 15000, does.
		game.SetStageFinished("Level01", 0, 0, 14999, false, GameController.DIFFICULT.EASY);
		Assert.False(Unlocked("ACHIEVEMENTS_NAME_UNCLESCROGE"));
		game.SetStageFinished("Level01", 0, 0, 1, false, GameController.DIFFICULT.EASY);
		Assert.True(Unlocked("ACHIEVEMENTS_NAME_UNCLESCROGE"));

		Assert.False(Unlocked("ACHIEVEMENTS_NAME_LASTESTTECH"));
		// After this purchase both bows in these tables are owned.
		game.BuyItem(Item.TYPE.HORUS_BOW, Item.GLOBAL_TYPE.BOW, 500);
		Assert.True(Unlocked("ACHIEVEMENTS_NAME_LASTESTTECH"));
		Assert.True(Unlocked("ACHIEVEMENTS_NAME_ARSENALOWNER"));

		Assert.False(Unlocked("ACHIEVEMENTS_NAME_BRAZERCOLLECTOR"));
		// With this bracer, both bracers in the tables are owned.
		game.addToInventory(Item.TYPE.HARD_LEATHER_BRACER, Item.GLOBAL_TYPE.BRACER);
		Assert.True(Unlocked("ACHIEVEMENTS_NAME_BRAZERCOLLECTOR"));

		// Every kind of potion is needed.
		foreach (Potion.TYPE type in new Potion.TYPE[] { Potion.TYPE.STAMINA, Potion.TYPE.ICE, Potion.TYPE.FIRE, Potion.TYPE.ELECTRIC, Potion.TYPE.POISON, Potion.TYPE.STUN }) {
			game.addPotions(type, 1);
		}
		Assert.False(Unlocked("ACHIEVEMENTS_NAME_ALCHEMIST"));
		game.BuyPotion(Potion.TYPE.EXPLOSIVE, 1, 10);
		Assert.True(Unlocked("ACHIEVEMENTS_NAME_ALCHEMIST"));

		// An unlock is saved at once.
		PersistenceManager.ResetPersistenceManager();
		AchievementController.GetInstance().Load(1);
		Assert.True(Unlocked("ACHIEVEMENTS_NAME_ALCHEMIST"));
	}

	[Fact]
	public void AchievementsAndTutorialFlagsOfOneSlotDoNotLeakIntoAnother()
	{
		GameController game = Fresh();
		const string step = "menuTutorial:menuTutorialStep1";

		NewGame(1);
		// Checking an achievement by name unlocks it for the current slot, here slot 1.
		AchievementController.GetInstance().CheckAchievements("ACHIEVEMENTS_NAME_BADPULSE");
		((ITutorialState)TutorialController.Instance.RootState.GetConcatenated(step)).Completed = true;
		TutorialController.Instance.Persist();
		game.addPoints(100);
		game.Persist();

		// A new game in slot 2 starts with no unlock and no completed tutorial step of slot 1.
		NewGame(2);
		Assert.False(Unlocked("ACHIEVEMENTS_NAME_BADPULSE"));
		Assert.False(TutorialController.Instance.IsTutorialCompleted(step));

		LoadGame(1);
		Assert.True(Unlocked("ACHIEVEMENTS_NAME_BADPULSE"));
		Assert.True(TutorialController.Instance.IsTutorialCompleted(step));
		Assert.Equal(100, game.getPoints());

		// Slot 2 never earned points, so its load gives 0, and slot 1's 100 points do not carry
		// over.
		LoadGame(2);
		Assert.False(Unlocked("ACHIEVEMENTS_NAME_BADPULSE"));
		Assert.False(TutorialController.Instance.IsTutorialCompleted(step));
		Assert.Equal(0, game.getPoints());
	}
}
