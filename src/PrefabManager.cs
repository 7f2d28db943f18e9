using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Prefab manager.
/// </summary>
public class PrefabManager : MonoBehaviour 
{
	/// <summary>
	/// The empty delegate defaults let these events be raised with no subscribers and without a
	/// null check.
	/// </summary>
	public static event System.Action OnInitEvent = delegate {}; 
	public static event System.Action OnLoadEndedEvent = delegate {}; 
	public static event System.Action OnUnloadEndedEvent = delegate {}; 
	
	/// <summary>
	/// Each value doubles as the index into prefabLoaders, so the PrefabLoad components must sit on
	/// this object in this order.
	/// </summary>
	public enum GameElement
	{
		ARROW = 	0,
		BOW = 		1,
		BRACER = 	2,		
		TOWER =		3,
		STRATEGIC = 4,
		POTION =	5,
		SPECIAL =	6,
		ENEMY = 	7		
	}
	
	private static PrefabManager instance = null;	
	public  static PrefabManager Instance{ get{ return instance; } }	
	
	public	PrefabLoad[] prefabLoaders;	
	public	float perc;
	private bool loadComplete;	
	public bool LoadComplete { get{ return loadComplete; } }	
	/// <summary>
	/// One table per kind, keyed by that kind's own TYPE enum value and holding the prefab
	/// GameObject.
	/// </summary>
	private Dictionary<GameElement, Hashtable> type2PrefabTable;
	private Dictionary<GameElement, System.Action> saveActionsTable;
	
	/// <summary>
	/// Init this instance.
	/// </summary>
	public void Init()
	{
		// GetComponents returns the loaders in the component order on this object, which the
		// GameElement indexing depends on.
		prefabLoaders = GetComponents<PrefabLoad>();
		type2PrefabTable = new Dictionary<GameElement, Hashtable>();
	}
	
	/// <summary>
	/// Inits the load.
	/// </summary>
	public void InitLoad()
	{
		StartCoroutine(LoadAllPrefabs());
	}
	
	/// <summary>
	/// Adds the table-filling action before the caller's action so the table exists when the
	/// caller's callback runs. Both handlers stay subscribed, so calling this twice for one kind
	/// would add them twice.
	/// </summary>
	public void LoadPrefabs(GameElement type, System.Action onLoadEndedAction)
	{
		PrefabLoad loader = prefabLoaders[(int)type];		
		// Fails with KeyNotFoundException if Awake has not yet filled saveActionsTable.
		loader.OnLoadEndedEvent += saveActionsTable[type];
		loader.OnLoadEndedEvent += onLoadEndedAction;		
		loader.LoadAsync();		
	}

	/// <summary>
	/// Unloads the prefabs.
	/// </summary>
	public void UnloadPrefabs()
	{
		StartCoroutine(UnloadUnusedAssets());
	}
	
	/// <summary>
	/// Gets the prefab item.
	/// </summary>
	/// <returns>The prefab item.</returns>
	/// <param name="gameElementType">Game element type.</param>
	/// <param name="itemType">Item type.</param>
	public GameObject GetPrefabItem(GameElement gameElementType, Item.TYPE itemType)
	{
		Hashtable hash = GetPrefabsTable(gameElementType);
		// Returns null when the key is missing or the stored object is not a GameObject.
		return hash[itemType] as GameObject;
	}
	
	/// <summary>
	/// Gets the prefab tower.
	/// </summary>
	/// <returns>The prefab tower.</returns>
	/// <param name="towerType">Tower type.</param>
	public GameObject GetPrefabTower(Towers.TYPE towerType)
	{
		Hashtable hashTowers = GetPrefabsTable(GameElement.TOWER);
		return hashTowers[towerType] as GameObject;
	}
	
	/// <summary>
	/// Gets the prefab strategic.
	/// </summary>
	/// <returns>The prefab strategic.</returns>
	/// <param name="strategicType">Strategic type.</param>
	public GameObject GetPrefabStrategic(StrategicObject.TYPE strategicType)
	{
		Hashtable hashStrategics = GetPrefabsTable(GameElement.STRATEGIC);
		return hashStrategics[strategicType] as GameObject;
	}
	
	/// <summary>
	/// Gets the prefab potion.
	/// </summary>
	/// <returns>The prefab potion.</returns>
	/// <param name="potionType">Potion type.</param>
	public GameObject GetPrefabPotion(Potion.TYPE potionType)
	{
		Hashtable hashPotions = GetPrefabsTable(GameElement.POTION);
		return hashPotions[potionType] as GameObject;
	}

	/// <summary>
	/// Gets the prefab enemy.
	/// </summary>
	/// <returns>The prefab enemy.</returns>
	/// <param name="enemyType">Enemy type.</param>
	public GameObject GetPrefabEnemy(EnemyIAController.ENEMY_TYPE enemyType)
	{
		Hashtable hashEnemies = GetPrefabsTable(GameElement.ENEMY); 
		// This rebuilds the enemy table on every call; the Hashtable fetched just above is the
		// replaced one, so the lookup reads the earlier table's contents.
		SaveEnemiesInTable();
		return hashEnemies[enemyType] as GameObject;
	}

	/// <summary>
	/// Gets the prefabs table.
	/// </summary>
	/// <returns>The prefabs table.</returns>
	/// <param name="type">Type.</param>
	public Hashtable GetPrefabsTable(GameElement type)
	{
		// Throws KeyNotFoundException for a kind whose table has not been saved yet or after
		// unloading cleared the tables.
		return type2PrefabTable[type];		
	}
	
	/// <summary>
	/// Awake this instance.
	/// </summary>
	void Awake () 
	{
		useGUILayout = false;
		// Last Awake wins; the static instance points at the most recent PrefabManager.
		instance = this;
		
		saveActionsTable = new Dictionary<GameElement, System.Action>();		
		saveActionsTable.Add (GameElement.ARROW, 		SaveArrowsInTable);
		saveActionsTable.Add (GameElement.BOW, 			SaveBowsInTable);
		saveActionsTable.Add (GameElement.BRACER, 		SaveBracersInTable);
		saveActionsTable.Add (GameElement.TOWER, 		SaveTowersInTable);
		saveActionsTable.Add (GameElement.STRATEGIC, 	SaveStrategicsInTable);
		saveActionsTable.Add (GameElement.POTION, 		SavePotionsInTable);
		saveActionsTable.Add (GameElement.SPECIAL, 		SaveSpecialInTable);
		saveActionsTable.Add (GameElement.ENEMY,		SaveEnemiesInTable);
		
		// Raised after saveActionsTable is filled so listeners may already call LoadPrefabs.
		OnInitEvent();
	}

	/// <summary>
	/// Raises the destroy event.
	/// </summary>
	void OnDestroy()
	{
		instance = null;
		prefabLoaders = null;
		// type2PrefabTable is only created in Init, so it may still be null here.
		if (type2PrefabTable != null) type2PrefabTable.Clear ();
		type2PrefabTable = null;
		saveActionsTable.Clear ();
		saveActionsTable = null;
	}
		
	/// <summary>
	/// Loads all prefabs.
	/// </summary>
	/// <returns>The all prefabs.</returns>
	private IEnumerator LoadAllPrefabs () 
	{
		loadComplete = false;
		
		// With no loaders this is 1/0, giving infinity, but the loop body then never runs.
		float oneOverPrefabLoadersNum = 1f / prefabLoaders.Length;
		int numPrefabLoadersCompleted = 0;
		foreach(PrefabLoad loader in prefabLoaders)
		{
			// Loaders run one after another; perc moves in equal steps, e.g. with 8 loaders it
			// goes 0.125, 0.25, ... 1.
			yield return StartCoroutine(loader.LoadCoroutine());
			
			numPrefabLoadersCompleted++;		
			perc = numPrefabLoadersCompleted * oneOverPrefabLoadersNum;	
			yield return null;
		}
		// Tables are built only after every loader has finished, since the enemy table reads four
		// loaders.
		foreach(KeyValuePair<GameElement, System.Action> saveEntry in saveActionsTable)
		{
			// The save methods for all kinds except ENEMY use Add, so running this twice without
			// unloading throws on the duplicate key.
			saveEntry.Value();
			yield return null;
		}

		loadComplete = true;	
		OnLoadEndedEvent();
	}

	/// <summary>
	/// Unloads the prefabs.
	/// </summary>
	/// <returns>The all prefabs.</returns>
	private IEnumerator UnloadUnusedAssets()
	{
		loadComplete = false;
		// Tables are emptied before loaders unload so no lookup hands out a prefab being released.
		foreach(KeyValuePair<GameElement, Hashtable> tableEntry in type2PrefabTable)
		{
			tableEntry.Value.Clear();
		}
		type2PrefabTable.Clear();
		yield return null;
		
		foreach(PrefabLoad prefabLoader in prefabLoaders)
		{			
			if(prefabLoader.PrefabsLoaded)
				prefabLoader.Unload();
		}
		// After this the manager needs Init again before any further load or lookup.
		prefabLoaders = null;
		yield return null;
		
		// Only runs once the references above are dropped, so the released prefabs count as
		// unused.
		AsyncOperation asyncOp = Resources.UnloadUnusedAssets();
		while (!asyncOp.isDone)
		{
			yield return null;
		}
		OnUnloadEndedEvent();
	}
	
	/// <summary>
	/// Saves the arrows in table.
	/// </summary>
	private void SaveArrowsInTable()
	{
		SaveItemsInTable<Arrow>(GameElement.ARROW);
	}	
	
	/// <summary>
	/// Saves the bows in table.
	/// </summary>
	private void SaveBowsInTable()
	{		
		SaveItemsInTable<Bow>(GameElement.BOW);		
	}
	
	/// <summary>
	/// Saves the bracers in table.
	/// </summary>
	private void SaveBracersInTable()
	{		
		SaveItemsInTable<Bracer>(GameElement.BRACER);
	}	

	/// <summary>
	/// Saves the special in table.
	/// </summary>
	private void SaveSpecialInTable()
	{	
		SaveItemsInTable<Item>(GameElement.SPECIAL);
	}

	/// <summary>
	/// Saves the items in table.
	/// </summary>
	/// <param name="prefabType">Prefab type.</param>
	/// <typeparam name="Type">The 1st type parameter.</typeparam>
	private void SaveItemsInTable<Type>(GameElement prefabType) where Type : Item
	{
		Hashtable hashItems = new Hashtable();
		// Throws ArgumentException if this kind already has a table.
		type2PrefabTable.Add(prefabType, hashItems);		
		List<GameObject> prefabList = prefabLoaders[ (int)prefabType ].prefabList;
		
		foreach(GameObject item in prefabList)
		{
			Type _resource = item.GetComponent<Type>();
			// Throws if the prefab lacks a Type component (null reference) or two prefabs share a
			// type value.
			hashItems.Add (_resource.type, item);
		}	
	}
	
	/// <summary>
	/// Saves the potions in table.
	/// </summary>
	private void SavePotionsInTable()
	{
		GameElement potions = GameElement.POTION;
		int potionIndex = (int)potions;		
		type2PrefabTable.Add(potions, new Hashtable() );		
		List<GameObject> prefabList = prefabLoaders[ potionIndex ].prefabList;
		
		foreach(GameObject potion in prefabList)
		{
			Potion _resource = potion.GetComponent<Potion>();
			type2PrefabTable[ potions ].Add (_resource.type, potion);
		}        
	}
	
	/// <summary>
	/// Saves the towers in table.
	/// </summary>
	private void SaveTowersInTable()
	{
		GameElement towers = GameElement.TOWER;
		int towerIndex = (int) towers;
		type2PrefabTable.Add(towers, new Hashtable() );		
		List<GameObject> prefabList = prefabLoaders[ towerIndex ].prefabList;
		
		foreach(GameObject tower in prefabList)
		{
			Towers _resource = tower.GetComponent<Towers>();
			type2PrefabTable[ towers ].Add (_resource.type, tower);
		}	
	}
	
	/// <summary>
	/// Saves the strategics in table.
	/// </summary>
	private void SaveStrategicsInTable()
	{
		GameElement strategics = GameElement.STRATEGIC;
		int strategicIndex = (int)strategics;
		type2PrefabTable.Add(strategics, new Hashtable() );		
		List<GameObject> prefabList = prefabLoaders[ strategicIndex ].prefabList;
		
		foreach(GameObject strategic in prefabList)
		{
			StrategicObject _resource = strategic.GetComponent<StrategicObject>();
			type2PrefabTable[ strategics ].Add (_resource.type, strategic);
		}
	}

	/// <summary>
	/// Saves the enemies in table.
	/// </summary>
	private void SaveEnemiesInTable()
	{			
		GameElement enemies = GameElement.ENEMY;
		int enemyIndex = (int)enemies;
		// Assigns rather than adds, so this one may be rerun and replaces the enemy table.
		type2PrefabTable[enemies] = new Hashtable();		
		List<GameObject> prefabList = prefabLoaders[ enemyIndex ].prefabList;
		foreach(GameObject enemyType1 in prefabList)
		{
			EnemyIAController _resource = enemyType1.GetComponent<EnemyIAController>();
			type2PrefabTable[enemies].Add (_resource.type, enemyType1);
		}
		
		// Enemy prefabs come from the ENEMY loader and the three after it, so prefabLoaders needs
		// at least eleven entries.
		prefabList = prefabLoaders[ enemyIndex+1 ].prefabList;
		foreach(GameObject enemyType2 in prefabList)
		{
			EnemyIAController _resource = enemyType2.GetComponent<EnemyIAController>();
			type2PrefabTable[enemies].Add (_resource.type, enemyType2);
		}
		
		prefabList = prefabLoaders[ enemyIndex+2 ].prefabList;
		foreach(GameObject enemyType3 in prefabList)
		{
			EnemyIAController _resource = enemyType3.GetComponent<EnemyIAController>();
			type2PrefabTable[enemies].Add (_resource.type, enemyType3);
		}
		
		prefabList = prefabLoaders[ enemyIndex+3 ].prefabList;
		foreach(GameObject enemyType4 in prefabList)
		{
			EnemyIAController _resource = enemyType4.GetComponent<EnemyIAController>();
			type2PrefabTable[enemies].Add (_resource.type, enemyType4);
		}
	}

	/// <summary>
	/// Loads all prefabs in editor.
	/// </summary>
	public void LoadAllPrefabsInEditor()
	{
		// A second call does nothing once a load has completed.
		if(loadComplete){
			return;
		}
		// Played straight from a level, nothing has called Init yet.
		Init();
		loadComplete = false;		
		float prefabLoadersNum = prefabLoaders.Length;
		int numPrefabLoadersCompleted = 0;
		foreach(PrefabLoad loader in prefabLoaders)
		{
			loader.Load();
			numPrefabLoadersCompleted++;		
			perc = numPrefabLoadersCompleted / prefabLoadersNum;
		}
		
		/// RESOURCES /////////////////////////////////////////////////////
		// ARROWS
		SaveItemsInTable<Arrow>(GameElement.ARROW);
		// BOW
		SaveItemsInTable<Bow>(GameElement.BOW);
		// BRACER 
		SaveItemsInTable<Bracer>(GameElement.BRACER);		
		// POTIONS
		SavePotionsInTable();
		// STRATEGICS
		SaveStrategicsInTable();
		// TOWERS
		SaveTowersInTable();
		// SPECIAL
		SaveSpecialInTable();
		// ENEMIES
		SaveEnemiesInTable();
		
		loadComplete = true;		
	}	
}
