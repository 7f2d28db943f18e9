/*
 * Holds an enemy's soul, experience and gold rewards, and through Drop may spawn a pooled gold
 * pickup at the enemy's transform. Awake calls Drop.Init, which loads the prefab and creates the
 * shared coin lists once, then reads the drop chance saved in PlayerPrefs for the current
 * difficulty. dropGold rolls that chance, removes destroyed coins from the shared pool, and then
 * reuses an inactive coin or instantiates a new one.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemyInfo : MonoBehaviour {

	public int souls;
	public int experience;
	[SerializeField]
	public Drop drop;

	public static int percentageHard = 12;
	public static int percentageMedium = 10;
	public static int percentageEasy = 8;

	private void Awake () {
		this.useGUILayout = false;
		drop.Init();
	}

	[System.Serializable]
	public class Drop
	{
		public int gold;
		private int percentage;
		/// <summary>
		/// These lists are static, so every enemy draws from the same coin pool.
		/// </summary>
		private static List<GameObject> goldCoinCache;
		private static List<GameObject> goldCoinClearCache;
		private static Object goldCoinPrefab = null;

		public void Init()
		{
			if(goldCoinPrefab == null)
				goldCoinPrefab = Resources.Load("Prefabs/Items/GoldChest");
			if(goldCoinCache == null)
			{
				goldCoinCache = new List<GameObject>();
				goldCoinClearCache = new List<GameObject>();
			}
			// Any difficulty other than the three tested leaves percentage at 0, so no gold ever
			// drops.
			GameController.DIFFICULT difficult = LevelController.GetInstance().GetDifficult();
			if(difficult == GameController.DIFFICULT.EASY)
				percentage = PlayerPrefs.GetInt(ValuesManager.PERCENTAGEDROP_PREFIX + difficult.ToString());
			else if(difficult == GameController.DIFFICULT.MEDIUM)
				percentage = PlayerPrefs.GetInt(ValuesManager.PERCENTAGEDROP_PREFIX + difficult.ToString());
			else if(difficult == GameController.DIFFICULT.HARD)
				percentage = PlayerPrefs.GetInt(ValuesManager.PERCENTAGEDROP_PREFIX + difficult.ToString());
		}

		public void dropGold(Transform t)
		{
			// The value falls in 0..99 and the test is exclusive, so a percentage of 10 succeeds
			// on 10 of 100 values and 0 never succeeds.
			int chance = Random.Range(0, 100);
			if(chance < percentage)
			{
				// Keep only the coins that still exist.
				goldCoinClearCache.Clear();
				foreach(GameObject go in goldCoinCache)
				{
					if(go != null)
						goldCoinClearCache.Add(go);
				}
				// Active coins stay pooled so they can be reused once inactive.
				goldCoinCache.Clear();
				goldCoinCache.AddRange(goldCoinClearCache);

				GameObject coin = GetGoldCoinInCache();
				if(coin == null)
				{
					coin = Instantiate(goldCoinPrefab, t.position, t.rotation) as GameObject;
					goldCoinCache.Add(coin);
					// A new coin gets its gold value after instantiation, and a reused coin is
					// reactivated before its value is set.
					coin.GetComponent<DropClick>().SetGold(gold);
				}
				else
				{
					coin.transform.position = t.position;
					coin.GetComponent<DropClick>().ActiveDrop();
					coin.SetActive(true);
					coin.GetComponent<DropClick>().SetGold(gold);
				}
			}
		}

		public GameObject GetGoldCoinInCache()
		{
			// Entries are expected to be non-null here, which dropGold ensures by pruning
			// destroyed coins just before calling.
			foreach(GameObject go in goldCoinCache)
			{
				if(!go.activeSelf)
					return go;
			}
			return null;
		}
	}
}
