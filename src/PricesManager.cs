/*
 * Downloads item prices as JSON once the prefab tables are ready, stores them in PlayerPrefs and
 * writes the stored potion prices onto the potion prefabs. InitLoad starts the coroutine, which
 * polls each frame until PrefabManager reports LoadComplete and then waits for the request to
 * PRICES_URL. Prices are saved under PREF plus the prefab name, so a prefab named Foo is stored as
 * PRICE_Foo. The object destroys itself after one pass, whether or not the download succeeded.
 */
using UnityEngine;
using System.Collections;

public class PricesManager : MonoBehaviour {

	private const string PREF = "PRICE_";

	public string PRICES_URL;
	
	/// <summary>
	/// These are filled from the downloaded JSON. Each stays null when its section is absent or the
	/// request failed, and SetPricesPreferences checks for that before use.
	/// </summary>
	private Hashtable potionsOnlinePrices;
	private Hashtable arrowsOnlinePrices;
	private Hashtable bowsOnlinePrices;
	private Hashtable bracersOnlinePrices;


	public void InitLoad() {
		StartCoroutine(LoadPrices());
	}

	IEnumerator LoadPrices() {
		// Waitting for prefabs table loading end
		do {
			// Yielding before the first check means at least one frame passes even if
			// PrefabManager is already loaded.
			yield return null;
		} while(PrefabManager.Instance == null || !PrefabManager.Instance.LoadComplete);

		yield return StartCoroutine(LoadValues(new WWW(PRICES_URL)));
	}
	
	IEnumerator LoadValues(WWW www) {
		yield return www;

		if(www.error == null) {
			// The "potions", "arrows", "bows" and "bracers" members are objects keyed by prefab
			// name. A body that is not a JSON object counts as one with no sections. A missing
			// section leaves its table null, and that category is then skipped.
			Hashtable dataTable = JSONParser.JSON.JsonDecode(www.text) as Hashtable;
			if(dataTable == null) dataTable = new Hashtable();
			
			potionsOnlinePrices = (Hashtable)dataTable["potions"];
			arrowsOnlinePrices = (Hashtable)dataTable["arrows"];
			bowsOnlinePrices = (Hashtable)dataTable["bows"];
			bracersOnlinePrices = (Hashtable)dataTable["bracers"];	

			SetPricesPreferences();
		}
			
		// This runs even when the request failed, so prices saved by an earlier successful run
		// still reach the prefabs.
		LoadPricesOnPrefabs();

		Destroy(gameObject);
	}
	
	/// <summary>
	/// Looks up every enum value in each category and saves a price only when the prefab's name is
	/// a key in that section, so extra JSON keys are ignored. Values go through ToString and
	/// int.Parse: a decoded number 150 is saved as 150, and a value whose text isn't an integer
	/// makes int.Parse throw.
	/// </summary>
	private void SetPricesPreferences() {
		GameObject prefab;
		
		if(potionsOnlinePrices != null) {
			Hashtable potionsTable = potionsOnlinePrices;	
			
			foreach (Potion.TYPE potionType in System.Enum.GetValues(typeof(Potion.TYPE))) {
				prefab = PrefabManager.Instance.GetPrefabPotion(potionType);
					
				if(potionsTable.Contains(prefab.name)) {
					PlayerPrefs.SetInt(PREF + prefab.name, int.Parse(potionsTable[prefab.name].ToString()));	
				}
			}
		}	
		
		if(arrowsOnlinePrices != null) {
			Hashtable arrowsTable = arrowsOnlinePrices;	
			
			foreach (Item.TYPE arrowType in System.Enum.GetValues(typeof(Item.TYPE))) {
				prefab = PrefabManager.Instance.GetPrefabItem(PrefabManager.GameElement.ARROW, arrowType);	
				
				// The null check and the Arrow component check limit saving to arrow prefabs found
				// for that type.
				if(prefab != null && arrowsTable.Contains(prefab.name) && prefab.GetComponent<Arrow>() != null) {
					PlayerPrefs.SetInt(PREF + prefab.name, int.Parse(arrowsTable[prefab.name].ToString()));
				}
			}
		}
		
		if(bowsOnlinePrices != null) {
			Hashtable bowsTable = bowsOnlinePrices;	
			
			foreach (Item.TYPE bowType in System.Enum.GetValues(typeof(Item.TYPE))) {
				prefab = PrefabManager.Instance.GetPrefabItem(PrefabManager.GameElement.BOW, bowType);				
				
				if(prefab != null && bowsTable.Contains(prefab.name) && prefab.GetComponent<Bow>() != null) {
					PlayerPrefs.SetInt(PREF + prefab.name, int.Parse(bowsTable[prefab.name].ToString()));
				}
			}
		}
		
		if(bracersOnlinePrices != null) {
			Hashtable bracerTable = bracersOnlinePrices;	
			
			foreach (Item.TYPE bracerType in System.Enum.GetValues(typeof(Item.TYPE))) {
				prefab = PrefabManager.Instance.GetPrefabItem(PrefabManager.GameElement.BRACER, bracerType);
				
				if(prefab != null && bracerTable.Contains(prefab.name) && prefab.GetComponent<Bracer>() != null) {
					PlayerPrefs.SetInt(PREF + prefab.name, int.Parse(bracerTable[prefab.name].ToString()));
				}
			}
		}
	}
	
	private void LoadPricesOnPrefabs() {
		GameObject prefab;
		
		foreach (Potion.TYPE potionType in System.Enum.GetValues(typeof(Potion.TYPE))) {
			prefab = PrefabManager.Instance.GetPrefabPotion(potionType);
			
			if(prefab != null && PlayerPrefs.HasKey(PREF + prefab.name)) {
				// This overwrites the price field on the prefab itself, which Shop.GetPrize reads
				// for potions when it builds its buttons.
				prefab.GetComponent<Potion>().price = PlayerPrefs.GetInt(PREF + prefab.name);	
			}
		}
		
		foreach (Item.TYPE arrowType in System.Enum.GetValues(typeof(Item.TYPE))) {
			prefab = PrefabManager.Instance.GetPrefabItem(PrefabManager.GameElement.ARROW, arrowType);			
			
			if(prefab != null && PlayerPrefs.HasKey(PREF + prefab.name) && prefab.GetComponent<Arrow>() != null) {
			}
		}
		
		foreach (Item.TYPE bowType in System.Enum.GetValues(typeof(Item.TYPE))) {
			prefab = PrefabManager.Instance.GetPrefabItem(PrefabManager.GameElement.BOW, bowType);	
			
			if(prefab != null && PlayerPrefs.HasKey(PREF + prefab.name) && prefab.GetComponent<Bow>() != null) {
			}
		}
		
		foreach (Item.TYPE bracerType in System.Enum.GetValues(typeof(Item.TYPE))) {
			prefab = PrefabManager.Instance.GetPrefabItem(PrefabManager.GameElement.BRACER, bracerType);			
			
			if(prefab != null && PlayerPrefs.HasKey(PREF + prefab.name) && prefab.GetComponent<Bracer>() != null) {
			}
		}
	}
}
