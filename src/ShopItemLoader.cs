/*
 * Loads every asset under the resource folder of one shop type and clones the GameObjects among
 * them into items. Destroy removes the clones and forgets the loaded assets.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class ShopItemLoader {
	
	public List<GameObject> items;
	
	private Object[] itemPrefabs;
	
	private string folder;
	private string[] shopItemFolder = new string[]{"01_Potions", "02_Arrows", "03_Bracers", "04_Bows"};
	
	string path = "Prefabs/Shop/Items/";
	
	public ShopItemLoader() {
		items	= new List<GameObject>();
		folder	= string.Empty;
	}
	
	public void LoadItems(Shop.TYPE type) {
		// The shop type indexes the folder array, so POTION_SHOP 0 maps to 01_Potions and BOW_SHOP
		// 3 maps to 04_Bows, while NONE (-1) is out of range.
		folder		= shopItemFolder[(int)type];
		itemPrefabs	= Resources.LoadAll(path + folder);	
	}
	
	public void LoadAndInstantiate(Shop.TYPE type) {
		LoadItems(type);
		Instantiate();
	}
	
	/// <summary>
	/// Loaded assets that are not GameObjects are skipped and not cloned.
	/// </summary>
	public void Instantiate() {
		foreach(Object item in itemPrefabs) {
			GameObject newItem = item is GameObject ? Object.Instantiate(item) as GameObject : null;
			
			if(newItem != null) {
				items.Add(newItem);
			}	
		}
	}
	
	public void Destroy() {
		for(int i = 0; i < items.Count; i++) {
			Object.Destroy(this.items[i]);	
		}	
		
		this.items.Clear();
		this.itemPrefabs = null;
	}
}
