/*
 * Holds the game of the current save slot: money, experience and rank, the result of every level
 * and difficulty, the items owned or on sale, the potions, the unlocked towers and strategic
 * objects, the enemies seen, and the quiver of the level being played. Each slot is one record of
 * the "game_slots" document, keyed by "slotGame" like the achievements; Persist writes it, and
 * CallPersist takes the record at once and writes it on a worker thread.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;

public class GameController : PersistenceManager.PersistantObject
{
	public enum DIFFICULT { EASY, MEDIUM, HARD }

	/// <summary>
	/// Result of one level on one difficulty; zeros and not complete for a level never won.
	/// </summary>
	public class ScoreInfo
	{
		public bool complete;
		public int bestScore;
		public int gold;
		public int stars;
	}

	// Sorts prefabs by their item type.
	private class ItemComparer : IComparer<GameObject>
	{
		int IComparer<GameObject>.Compare(GameObject a, GameObject b)
		{
			return ((int)a.GetComponent<Item>().type).CompareTo((int)b.GetComponent<Item>().type);
		}
	}

	// Sorts enemy prefabs by their enemy type.
	private class EnemyComparer : IComparer<GameObject>
	{
		int IComparer<GameObject>.Compare(GameObject a, GameObject b)
		{
			return ((int)a.GetComponent<EnemyIAController>().type).CompareTo((int)b.GetComponent<EnemyIAController>().type);
		}
	}

	private static GameController instance;

	private string fileName = "game_slots";

	// Ranks go from 1 to MAX_LEVEL; rank r needs RANK_POINTS * r * (r - 1) experience points.
	private const int MAX_LEVEL = 20;
	private const int RANK_POINTS = 250;
	// Health of the archer before the improvements won as prizes.
	private const int INIT_HEALTH = 100;
	// Quiver slots besides the fixed slot of the normal arrow.
	private const int MAX_CARCAJ_SLOTS = 6;

	// The slot number as text ("1"); the editor's game uses its name.
	private string slotGame;
	private string gameName;
	private int money;
	private int pointsExp;
	private int playedLevels;
	private int carcajSlots;
	private int healthImprove;
	private Item.TYPE bowDefault;
	private Item.TYPE bracerDefault;
	private Dictionary<Item.TYPE, Item.GLOBAL_TYPE> inventory;
	private Dictionary<Item.TYPE, Item.GLOBAL_TYPE> availableInShop;
	private Dictionary<Potion.TYPE, int> potions;
	private List<Towers.TYPE> towers;
	private List<StrategicObject.TYPE> strategics;
	private List<EnemyIAController.ENEMY_TYPE> enemies;
	// level name -> difficulty name -> { complete, bestScore, stars, gold }
	private Hashtable stages;

	// Arrow types in the quiver of the level being played; not saved.
	private List<Item.TYPE> carcaj = new List<Item.TYPE>();

	private LevelDetail[] levelDetailArray;

	private GameController()
	{
		ResetGame();
	}

	public static GameController GetInstance()
	{
		if (instance == null) {
			instance = new GameController();
		}
		return instance;
	}

	public Dictionary<Item.TYPE, Item.GLOBAL_TYPE> Inventory {
		get { return inventory; }
	}

	public Dictionary<Item.TYPE, Item.GLOBAL_TYPE> AvailableInShop {
		get { return availableInShop; }
	}

	public int PlayedLevels {
		get { return playedLevels; }
	}

	// The levels of the menu scene, set by MainMenuInitializator.
	public LevelDetail[] LevelDetailArray {
		set { levelDetailArray = value; }
	}

	#region Save slots

	private void ResetGame()
	{
		gameName = string.Empty;
		money = 0;
		pointsExp = 0;
		playedLevels = 0;
		carcajSlots = 0;
		healthImprove = 0;
		bowDefault = Item.TYPE.BONE_BOW;
		bracerDefault = Item.TYPE.SOFT_LEATHER_BRACER;
		inventory = new Dictionary<Item.TYPE, Item.GLOBAL_TYPE>();
		availableInShop = new Dictionary<Item.TYPE, Item.GLOBAL_TYPE>();
		potions = new Dictionary<Potion.TYPE, int>();
		towers = new List<Towers.TYPE>();
		strategics = new List<StrategicObject.TYPE>();
		enemies = new List<EnemyIAController.ENEMY_TYPE>();
		stages = new Hashtable();
		carcaj.Clear();
	}

	/// <summary>
	/// Starts a fresh game in the slot with the starting arrow, bow and bracer (the ones the shop
	/// leaves out), and saves it.
	/// </summary>
	public void NewGame(string name, int slot)
	{
		StartGame(name, slot.ToString());

		// What an earlier game of this slot left in the preferences does not belong to this one.
		PlayerPrefs.DeleteKey(slot + "lastWinGame");
		PlayerPrefs.DeleteKey(slot + "_firstPrize");
		SkillArrowHelp.DestroyPlayerPrefs(slot);

		Persist();
	}

	/// <summary>
	/// A new game for the editor tool in the slot given, with every arrow.
	/// </summary>
	public void NewGameEditor(string name, int slot)
	{
		StartGame(name, slot.ToString());
		foreach (DictionaryEntry entry in PrefabManager.Instance.GetPrefabsTable(PrefabManager.GameElement.ARROW)) {
			inventory[(Item.TYPE)entry.Key] = Item.GLOBAL_TYPE.ARROW;
		}
		Persist();
	}

	private void StartGame(string name, string slot)
	{
		ResetGame();
		slotGame = slot;
		gameName = name;
		inventory[Item.TYPE.NORMAL_0] = Item.GLOBAL_TYPE.ARROW;
		inventory[Item.TYPE.BONE_BOW] = Item.GLOBAL_TYPE.BOW;
		inventory[Item.TYPE.SOFT_LEATHER_BRACER] = Item.GLOBAL_TYPE.BRACER;
	}

	/// <summary>
	/// Makes the slot's saved game the current one; an empty slot gives a fresh game.
	/// </summary>
	public void LoadGame(int slot)
	{
		PersistenceManager.PersistantObject data = GetBySlot(slot.ToString());
		ResetGame();
		slotGame = slot.ToString();
		if (data == null) {
			return;
		}

		gameName = Utils.SafeToString(data.Get("name"));
		money = HackMoneyControl(data);
		pointsExp = ToInt(data.Get("pointsExp"));
		playedLevels = ToInt(data.Get("playedLevels"));
		carcajSlots = ToInt(data.Get("carcajSlots"));
		healthImprove = ToInt(data.Get("healthImprove"));
		ParseEnum<Item.TYPE>(data.Get("bowDefault"), ref bowDefault);
		ParseEnum<Item.TYPE>(data.Get("bracerDefault"), ref bracerDefault);
		LoadItems(data.Get("inventory") as Hashtable, inventory);
		LoadItems(data.Get("availableInShop") as Hashtable, availableInShop);
		LoadList<Towers.TYPE>(data.Get("towers") as IList, towers);
		LoadList<StrategicObject.TYPE>(data.Get("strategics") as IList, strategics);
		LoadList<EnemyIAController.ENEMY_TYPE>(data.Get("enemies") as IList, enemies);

		Hashtable potionsTable = data.Get("potions") as Hashtable;
		if (potionsTable != null) {
			foreach (DictionaryEntry entry in potionsTable) {
				Potion.TYPE type = Potion.TYPE.STAMINA;
				if (ParseEnum<Potion.TYPE>(entry.Key, ref type)) {
					potions[type] = ToInt(entry.Value);
				}
			}
		}

		Hashtable stagesTable = data.Get("stages") as Hashtable;
		if (stagesTable != null) {
			stages = stagesTable;
		}
	}

	/// <summary>
	/// The saved game of the slot, or null when the slot is empty.
	/// </summary>
	public PersistenceManager.PersistantObject GetBySlot(string slot)
	{
		List<PersistenceManager.PersistantObject> found = PersistenceManager.GetInstance().Select(fileName, (Hashtable objInfo) => {
			return Utils.SafeCompare(Utils.SafeToString(objInfo["slotGame"]), slot);
		});

		if (0 < found.Count) {
			return found[0];
		}
		return null;
	}

	public void DeleteBySlot(string slot)
	{
		PersistenceManager.GetInstance().Delete(fileName, (Hashtable objInfo) => {
			return Utils.SafeCompare(Utils.SafeToString(objInfo["slotGame"]), slot);
		});
		PersistenceManager.GetInstance().PersistDocument(fileName);
	}

	/// <summary>
	/// Money of a saved game. It is saved with a control value; money that does not match its
	/// control has been changed outside the game and counts as 0.
	/// </summary>
	public int HackMoneyControl(PersistenceManager.PersistantObject data)
	{
		int savedMoney = ToInt(data.Get("money"));
		if (ToInt(data.Get("moneyControl")) != MoneyControl(savedMoney)) {
			return 0;
		}
		return savedMoney;
	}

	private static int MoneyControl(int value)
	{
		return (value * 7919) ^ 0x5EED;
	}

	public string GetSlotGame()
	{
		return slotGame;
	}

	public override void Persist()
	{
		Store();
		PersistenceManager.GetInstance().PersistDocument(fileName);
	}

	/// <summary>
	/// The record is taken at once on the caller's thread; the file is written on a worker thread
	/// and this returns without waiting for it.
	/// </summary>
	public void CallPersist()
	{
		Store();
		PersistenceManager manager = PersistenceManager.GetInstance();
		Thread sthread = new Thread(() => {
			manager.PersistDocument(fileName);
		});
		sthread.Start();
	}

	// Puts the current game into the document, in place of the slot's record.
	private void Store()
	{
		Add("slotGame", slotGame);
		Add("name", gameName);
		Add("money", money);
		Add("moneyControl", MoneyControl(money));
		Add("pointsExp", pointsExp.ToString());
		Add("pointsStars", GetStars());
		Add("playedLevels", playedLevels);
		Add("carcajSlots", carcajSlots);
		Add("healthImprove", healthImprove);
		Add("bowDefault", bowDefault.ToString());
		Add("bracerDefault", bracerDefault.ToString());
		Add("inventory", SaveItems(inventory));
		Add("availableInShop", SaveItems(availableInShop));

		Hashtable potionsTable = new Hashtable();
		foreach (KeyValuePair<Potion.TYPE, int> pair in potions) {
			potionsTable[pair.Key.ToString()] = pair.Value;
		}
		Add("potions", potionsTable);
		Add("towers", SaveList<Towers.TYPE>(towers));
		Add("strategics", SaveList<StrategicObject.TYPE>(strategics));
		Add("enemies", SaveList<EnemyIAController.ENEMY_TYPE>(enemies));
		Add("stages", stages);

		PersistenceManager.GetInstance().Insert(fileName, this, (Hashtable objInfo) => {
			return Utils.SafeCompare(Utils.SafeToString(objInfo["slotGame"]), Utils.SafeToString(Get("slotGame")));
		});
	}

	#endregion

	#region Money, experience and rank

	public int getMoney()
	{
		return money;
	}

	public void addMoney(int amount)
	{
		money += amount;
		AchievementController.GetInstance().CheckAchievements("ACHIEVEMENTS_NAME_UNCLESCROGE");
	}

	public void QuitMoney(int amount)
	{
		money -= amount;
	}

	public int getPoints()
	{
		return pointsExp;
	}

	public void addPoints(int amount)
	{
		pointsExp += amount;
	}

	public int GetLevel()
	{
		return GetLevel(pointsExp);
	}

	public int GetLevel(int points)
	{
		int level = 1;
		while (level < MAX_LEVEL && GetLevelPoints(level + 1) <= points) {
			level++;
		}
		return level;
	}

	/// <summary>
	/// Fraction of the way from the rank of the points to the next one; 1 at the last rank.
	/// </summary>
	public float GetLevelPercentage()
	{
		return GetLevelPercentage(pointsExp);
	}

	public float GetLevelPercentage(int points)
	{
		int level = GetLevel(points);
		if (IsMaxLevel(level)) {
			return 1f;
		}
		int levelPoints = GetLevelPoints(level);
		return (points - levelPoints) / (float)(GetLevelPoints(level + 1) - levelPoints);
	}

	private int GetLevelPoints(int level)
	{
		return RANK_POINTS * level * (level - 1);
	}

	public bool MaxExpLevel()
	{
		return IsMaxLevel(GetLevel());
	}

	public bool IsMaxLevel(int level)
	{
		return level >= MAX_LEVEL;
	}

	/// <summary>
	/// Prize for reaching the rank, from the CharacterLevelsPrizes of the scene (its prizes are
	/// the ranks from 1 up); null when there is none.
	/// </summary>
	public LevelDetail.Prize GetLevelPrize(int level)
	{
		CharacterLevelsPrizes levelsPrizes = (CharacterLevelsPrizes)UnityEngine.Object.FindObjectOfType(typeof(CharacterLevelsPrizes));
		if (levelsPrizes == null || levelsPrizes.prizes == null || level < 1 || level > levelsPrizes.prizes.Length) {
			return null;
		}
		return levelsPrizes.ClonePrizes()[level - 1];
	}

	/// <summary>
	/// Stars of every level and difficulty.
	/// </summary>
	public int GetStars()
	{
		int stars = 0;
		foreach (Hashtable difficults in stages.Values) {
			foreach (Hashtable info in difficults.Values) {
				stars += ToInt(info["stars"]);
			}
		}
		return stars;
	}

	public int GetHealthCharacter()
	{
		return INIT_HEALTH + healthImprove;
	}

	public void AddHealthImprove(int health)
	{
		healthImprove += health;
	}

	#endregion

	#region Levels

	/// <summary>
	/// Records the end of a level. The coins are earned win or lose. On a win the level becomes
	/// complete on that difficulty, only the points above its best score count as experience, and
	/// the best score, stars and gold are kept.
	/// </summary>
	public void SetStageFinished(string levelName, int points, int stars, int gold, bool victory, DIFFICULT difficult)
	{
		money += gold;

		if (victory) {
			Hashtable info = GetStageInfo(levelName, difficult);
			int bestScore = ToInt(info["bestScore"]);
			if (points > bestScore) {
				pointsExp += points - bestScore;
				info["bestScore"] = points;
			}
			info["stars"] = Math.Max(ToInt(info["stars"]), stars);
			info["gold"] = Math.Max(ToInt(info["gold"]), gold);
			info["complete"] = true;

			// The map shows the fall of this level's flag and of the next skull.
			PlayerPrefs.SetString(GetSlotGame() + "lastWinGame", levelName);
		}

		AchievementController.GetInstance().CheckAchievements("ACHIEVEMENTS_NAME_UNCLESCROGE");
	}

	// The stored result of the level on the difficulty, created empty when missing.
	private Hashtable GetStageInfo(string levelName, DIFFICULT difficult)
	{
		Hashtable difficults = stages[levelName] as Hashtable;
		if (difficults == null) {
			difficults = new Hashtable();
			stages[levelName] = difficults;
		}
		Hashtable info = difficults[difficult.ToString()] as Hashtable;
		if (info == null) {
			info = new Hashtable();
			info["complete"] = false;
			info["bestScore"] = 0;
			info["stars"] = 0;
			info["gold"] = 0;
			difficults[difficult.ToString()] = info;
		}
		return info;
	}

	public ScoreInfo GetScoreOf(string levelName, DIFFICULT difficult)
	{
		ScoreInfo score = new ScoreInfo();
		Hashtable difficults = stages[levelName] as Hashtable;
		Hashtable info = difficults != null ? difficults[difficult.ToString()] as Hashtable : null;
		if (info != null) {
			score.complete = (bool)info["complete"];
			score.bestScore = ToInt(info["bestScore"]);
			score.stars = ToInt(info["stars"]);
			score.gold = ToInt(info["gold"]);
		}
		return score;
	}

	// Complete on any difficulty.
	public bool IsLevelComplete(string levelName)
	{
		foreach (DIFFICULT difficult in Enum.GetValues(typeof(DIFFICULT))) {
			if (IsLevelCompleteInDifficult(levelName, difficult)) {
				return true;
			}
		}
		return false;
	}

	public bool IsLevelCompleteInDifficult(string levelName, DIFFICULT difficult)
	{
		return GetScoreOf(levelName, difficult).complete;
	}

	/// <summary>
	/// level name -> difficulty name -> table with a bool "complete".
	/// </summary>
	public Hashtable GetStages()
	{
		return stages;
	}

	public void AddPlayedLevel()
	{
		playedLevels++;
	}

	/// <summary>
	/// Debug: every level of the menu scene becomes complete on the difficulty.
	/// </summary>
	public void SetAllStagesFinished(DIFFICULT difficult)
	{
		foreach (LevelDetail level in levelDetailArray) {
			string levelName = level.levelDetailInfo.logicName;
			if (!IsLevelComplete(levelName)) {
				playedLevels++;
			}
			GetStageInfo(levelName, difficult)["complete"] = true;
		}
		Persist();
	}

	/// <summary>
	/// Leaves the level for the map, or for the armor selection of the same level when preview.
	/// </summary>
	public void BackToMenu(bool preview)
	{
		AchievementController.GetInstance().Persist();

		ScreenControllerGUI.state = preview ? ScreenControllerGUI.State.ARMORSELECTION : ScreenControllerGUI.State.MAINMENU;
		LevelController.GetInstance().Stage = null;
		Application.LoadLevel("1_MainMenu");
	}

	/// <summary>
	/// Once the level is over, its quiver record is no longer needed.
	/// </summary>
	public void ReleaseInstantiatedElementsInScene()
	{
		ClearCarcaj();
	}

	#endregion

	#region Items

	public void addToInventory(Item.TYPE type, Item.GLOBAL_TYPE globalType)
	{
		inventory[type] = globalType;
		availableInShop.Remove(type);

		if (globalType == Item.GLOBAL_TYPE.BOW) {
			AchievementController.GetInstance().CheckAchievements("ACHIEVEMENTS_NAME_LASTESTTECH");
			AchievementController.GetInstance().CheckAchievements("ACHIEVEMENTS_NAME_ARSENALOWNER");
		} else if (globalType == Item.GLOBAL_TYPE.BRACER) {
			AchievementController.GetInstance().CheckAchievements("ACHIEVEMENTS_NAME_BRAZERCOLLECTOR");
		}
	}

	// An item already owned is not put on sale again.
	public void addToAvailableInShop(Item.TYPE type, Item.GLOBAL_TYPE globalType)
	{
		if (!inventory.ContainsKey(type)) {
			availableInShop[type] = globalType;
		}
	}

	public void BuyItem(Item.TYPE type, Item.GLOBAL_TYPE globalType, int price)
	{
		money -= price;
		addToInventory(type, globalType);
	}

	// Whether the item is owned.
	public bool IsItemAvailabe(Item.TYPE type)
	{
		return inventory.ContainsKey(type);
	}

	public SortedDictionary<GameObject, object> GetArrows()
	{
		return GetItems(PrefabManager.GameElement.ARROW, new ArrowComparer(), true);
	}

	public SortedDictionary<GameObject, object> GetBows()
	{
		return GetItems(PrefabManager.GameElement.BOW, new ItemComparer(), true);
	}

	public SortedDictionary<GameObject, object> GetBracers()
	{
		return GetItems(PrefabManager.GameElement.BRACER, new ItemComparer(), true);
	}

	/// <summary>
	/// Prefabs of the kind; with onlyOwned those in the inventory, else all of them with whether
	/// they are owned.
	/// </summary>
	private SortedDictionary<GameObject, object> GetItems(PrefabManager.GameElement element, IComparer<GameObject> comparer, bool onlyOwned)
	{
		SortedDictionary<GameObject, object> items = new SortedDictionary<GameObject, object>(comparer);
		foreach (DictionaryEntry entry in PrefabManager.Instance.GetPrefabsTable(element)) {
			bool owned = inventory.ContainsKey((Item.TYPE)entry.Key);
			if (owned || !onlyOwned) {
				items[(GameObject)entry.Value] = owned;
			}
		}
		return items;
	}

	public GameObject getBowDefault()
	{
		return GetPrefab(PrefabManager.GameElement.BOW, bowDefault);
	}

	public void setBowDefault(Item.TYPE type)
	{
		bowDefault = type;
	}

	public GameObject getBracerDefault()
	{
		return GetPrefab(PrefabManager.GameElement.BRACER, bracerDefault);
	}

	public void setBracerDefault(Item.TYPE type)
	{
		bracerDefault = type;
	}

	public GameObject GetPrefab(PrefabManager.GameElement element, Item.TYPE type)
	{
		return PrefabManager.Instance.GetPrefabItem(element, type);
	}

	public GameObject GetPrefab(Towers.TYPE type)
	{
		return PrefabManager.Instance.GetPrefabTower(type);
	}

	public GameObject GetPrefab(StrategicObject.TYPE type)
	{
		return PrefabManager.Instance.GetPrefabStrategic(type);
	}

	public GameObject GetPrefab(Potion.TYPE type)
	{
		return PrefabManager.Instance.GetPrefabPotion(type);
	}

	/// <summary>
	/// Every tower prefab with whether it is unlocked.
	/// </summary>
	public SortedDictionary<GameObject, bool> GetTowers()
	{
		SortedDictionary<GameObject, bool> towersDict = new SortedDictionary<GameObject, bool>(new StrategicComparer());
		foreach (DictionaryEntry entry in PrefabManager.Instance.GetPrefabsTable(PrefabManager.GameElement.TOWER)) {
			towersDict[(GameObject)entry.Value] = towers.Contains((Towers.TYPE)entry.Key);
		}
		return towersDict;
	}

	/// <summary>
	/// Every strategic object prefab with whether it is unlocked.
	/// </summary>
	public SortedDictionary<GameObject, bool> GetStrategic()
	{
		SortedDictionary<GameObject, bool> strategicsDict = new SortedDictionary<GameObject, bool>(new StrategicComparer());
		foreach (DictionaryEntry entry in PrefabManager.Instance.GetPrefabsTable(PrefabManager.GameElement.STRATEGIC)) {
			strategicsDict[(GameObject)entry.Value] = strategics.Contains((StrategicObject.TYPE)entry.Key);
		}
		return strategicsDict;
	}

	public void addTowerToInventory(Towers.TYPE type)
	{
		if (!towers.Contains(type)) {
			towers.Add(type);
		}
	}

	public void addStrategicToInventory(StrategicObject.TYPE type)
	{
		if (!strategics.Contains(type)) {
			strategics.Add(type);
		}
	}

	#endregion

	#region Dark book

	/// <summary>
	/// Every enemy prefab with whether it has been seen.
	/// </summary>
	public SortedDictionary<GameObject, object> GetDarkBookEnemies()
	{
		SortedDictionary<GameObject, object> enemiesDict = new SortedDictionary<GameObject, object>(new EnemyComparer());
		foreach (DictionaryEntry entry in PrefabManager.Instance.GetPrefabsTable(PrefabManager.GameElement.ENEMY)) {
			enemiesDict[(GameObject)entry.Value] = enemies.Contains((EnemyIAController.ENEMY_TYPE)entry.Key);
		}
		return enemiesDict;
	}

	public SortedDictionary<GameObject, object> GetDarkBookArrows()
	{
		return GetItems(PrefabManager.GameElement.ARROW, new ArrowComparer(), false);
	}

	public SortedDictionary<GameObject, object> GetDarkBookBows()
	{
		return GetItems(PrefabManager.GameElement.BOW, new ItemComparer(), false);
	}

	public SortedDictionary<GameObject, object> GetDarkBookBracer()
	{
		return GetItems(PrefabManager.GameElement.BRACER, new ItemComparer(), false);
	}

	/// <summary>
	/// Towers and strategic objects, with whether they are unlocked.
	/// </summary>
	public SortedDictionary<GameObject, object> GetDarkBookBaseElements()
	{
		SortedDictionary<GameObject, object> elements = new SortedDictionary<GameObject, object>(new StrategicComparer());
		foreach (KeyValuePair<GameObject, bool> pair in GetTowers()) {
			elements[pair.Key] = pair.Value;
		}
		foreach (KeyValuePair<GameObject, bool> pair in GetStrategic()) {
			elements[pair.Key] = pair.Value;
		}
		return elements;
	}

	public void addEnemy(EnemyIAController.ENEMY_TYPE type)
	{
		if (!enemies.Contains(type)) {
			enemies.Add(type);
		}
	}

	#endregion

	#region Potions

	/// <summary>
	/// Every potion prefab with the number owned (a boxed int).
	/// </summary>
	public SortedDictionary<GameObject, object> GetPotions()
	{
		SortedDictionary<GameObject, object> potionsDict = new SortedDictionary<GameObject, object>(new PotionComparer());
		foreach (DictionaryEntry entry in PrefabManager.Instance.GetPrefabsTable(PrefabManager.GameElement.POTION)) {
			potionsDict[(GameObject)entry.Value] = getPotionQuantity((Potion.TYPE)entry.Key);
		}
		return potionsDict;
	}

	public void addPotions(Potion.TYPE type, int quantity)
	{
		potions[type] = getPotionQuantity(type) + quantity;
		AchievementController.GetInstance().CheckAchievements("ACHIEVEMENTS_NAME_ALCHEMIST");
	}

	public void removePotions(Potion.TYPE type, int quantity)
	{
		potions[type] = Math.Max(0, getPotionQuantity(type) - quantity);
	}

	public void BuyPotion(Potion.TYPE type, int quantity, int price)
	{
		money -= price;
		addPotions(type, quantity);
	}

	public int getPotionQuantity(Potion.TYPE type)
	{
		int quantity;
		potions.TryGetValue(type, out quantity);
		return quantity;
	}

	public int GetTotalPotionsOfType(Potion.TYPE type)
	{
		return getPotionQuantity(type);
	}

	#endregion

	#region Quiver

	public int getCarcajSlot()
	{
		return carcajSlots;
	}

	public void setCarcajSlot(int slots)
	{
		carcajSlots = Math.Min(slots, MAX_CARCAJ_SLOTS);
	}

	public void addCarcajSlot()
	{
		if (carcajSlots < MAX_CARCAJ_SLOTS) {
			carcajSlots++;
		}
	}

	public void ClearCarcaj()
	{
		carcaj.Clear();
	}

	// Adding an arrow type already in the quiver changes nothing.
	public void AddArrowToCarcaj(Arrow arrow)
	{
		if (!carcaj.Contains(arrow.type)) {
			carcaj.Add(arrow.type);
		}
	}

	public void RemoveArrowToCarcaj(Arrow arrow)
	{
		carcaj.Remove(arrow.type);
	}

	public bool IsArrowInCarcaj(Item.TYPE type)
	{
		return carcaj.Contains(type);
	}

	#endregion

	#region Saved values

	private static int ToInt(object value)
	{
		int result;
		int.TryParse(Utils.SafeToString(value), out result);
		return result;
	}

	// Enum values are saved by name; a name the enum no longer has is left out.
	private static bool ParseEnum<T>(object name, ref T value) where T : struct
	{
		T parsed;
		if (Enum.TryParse<T>(Utils.SafeToString(name), out parsed)) {
			value = parsed;
			return true;
		}
		return false;
	}

	private static Hashtable SaveItems(Dictionary<Item.TYPE, Item.GLOBAL_TYPE> items)
	{
		Hashtable table = new Hashtable();
		foreach (KeyValuePair<Item.TYPE, Item.GLOBAL_TYPE> pair in items) {
			table[pair.Key.ToString()] = pair.Value.ToString();
		}
		return table;
	}

	private static void LoadItems(Hashtable table, Dictionary<Item.TYPE, Item.GLOBAL_TYPE> items)
	{
		if (table == null) {
			return;
		}
		foreach (DictionaryEntry entry in table) {
			Item.TYPE type = Item.TYPE.NORMAL_0;
			Item.GLOBAL_TYPE globalType = Item.GLOBAL_TYPE.ARROW;
			if (ParseEnum<Item.TYPE>(entry.Key, ref type) && ParseEnum<Item.GLOBAL_TYPE>(entry.Value, ref globalType)) {
				items[type] = globalType;
			}
		}
	}

	private static ArrayList SaveList<T>(List<T> values)
	{
		ArrayList list = new ArrayList();
		foreach (T value in values) {
			list.Add(value.ToString());
		}
		return list;
	}

	private static void LoadList<T>(IList list, List<T> values) where T : struct
	{
		if (list == null) {
			return;
		}
		foreach (object name in list) {
			T value = default(T);
			if (ParseEnum<T>(name, ref value) && !values.Contains(value)) {
				values.Add(value);
			}
		}
	}

	#endregion
}
