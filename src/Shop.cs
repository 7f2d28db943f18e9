/*
 * Builds the slot buttons of one shop from prefab tables. Init resets the item lists and runs the
 * filler registered for the shop's type. The filler sorts prefabs into sold, available and locked
 * lists and then creates one ShopSlotButton per item under the SGScroll. Bow and bracer shops also
 * get a buy-all button when anything is available. Button selection goes to the parent
 * ShopControllerGUI, and End clears the scroll and drops the lists. Awake must run before Init,
 * since it fills initShopMethods and the cached references.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class Shop : MonoBehaviour {
	
	public enum TYPE {
		NONE = -1,
		POTION_SHOP = 0,
		ARROW_SHOP,
		BRACER_SHOP,
		BOW_SHOP
	}
	
	public Shop.TYPE type;
	
	public List<GameObject> unlockedItemsList;
	public List<GameObject> soldItemsList;
	public List<GameObject> lockedItemsList;
		
	public GameObject prefabShopSlotButton;
	
	private ShopControllerGUI	shopGUI;
	/// <summary>
	/// Maps each shop type to its filler. NONE has no entry, so Init on a NONE shop throws
	/// KeyNotFoundException.
	/// </summary>
	private Dictionary<TYPE, Action> initShopMethods;
	private GameController gameController;
	private SGScroll scroll;
	private PrefabManager prefabManager;
	/// <summary>
	/// Holds the regular buttons so SetBuyAll can mark bought items. The buy-all button is not
	/// added here.
	/// </summary>
	private List<ShopSlotButton> shopButtonList;
	
	void Awake() {
		useGUILayout = false;
		prefabManager = PrefabManager.Instance;
		scroll = GetComponent<SGScroll>(); 
		gameController = GameController.GetInstance();
		
		initShopMethods = new Dictionary<Shop.TYPE, Action>();
		initShopMethods[TYPE.POTION_SHOP] = this.InitPotionsShop;
		initShopMethods[TYPE.ARROW_SHOP] = this.InitArrowShop;
		initShopMethods[TYPE.BRACER_SHOP] = this.InitBracerShop;
		initShopMethods[TYPE.BOW_SHOP] = this.InitBowShop;
		
		shopGUI = Utils.GetComponentInParent<ShopControllerGUI>(transform);
	}
	
	void Start () {
	}
	
	public void Init() {
		shopButtonList = new List<ShopSlotButton>();
		lockedItemsList = new List<GameObject>();
		soldItemsList = new List<GameObject>();
		unlockedItemsList = new List<GameObject>();
		
		initShopMethods[this.type].Invoke();
	}
	
	public void End() {
		scroll.ResetScroll();
		
		lockedItemsList.Clear();
		soldItemsList.Clear();
		unlockedItemsList.Clear();
		
		// The lists stay null until the next Init, so IsItemLocked must not be called between End
		// and Init.
		lockedItemsList = null;
		soldItemsList = null;
		unlockedItemsList = null;
		
		DestroyItems();
	}
	
	public bool IsItemLocked(GameObject shopItemGO) {
		return lockedItemsList.Contains(shopItemGO);
	}
	
	private void DestroyItems(){
		scroll.StopEasing();	
		scroll.DeleteChildren(true);
	}
	
	private void UpdateShopItems() {
		// Buttons are created sold first, then available, then locked, and shopButtonList keeps
		// that same order.
		CreateSlotButtons(soldItemsList, ShopSlotButton.STATE.SOLD);
		CreateSlotButtons(unlockedItemsList, ShopSlotButton.STATE.AVAIBLE);
		CreateSlotButtons(lockedItemsList, ShopSlotButton.STATE.LOCKED);
				
		scroll.UpdateScrollList();
	}
	
	private void UpdateShopWithBuyAllItems(Item.TYPE type) {
		CreateSlotButtons(soldItemsList, ShopSlotButton.STATE.SOLD);
		CreateSlotButtons(unlockedItemsList, ShopSlotButton.STATE.AVAIBLE);
		CreateSlotButtons(lockedItemsList, ShopSlotButton.STATE.LOCKED);
		
		// making posible create buy all button only with any skin unlocked
		if(0 < unlockedItemsList.Count) {
			CreateBuyAllButton(ShopSlotButton.STATE.AVAIBLE, type);
		}
		
		scroll.UpdateScrollList();
	}
	
	private void CreateSlotButtons(List<GameObject> itemList, ShopSlotButton.STATE state) {
		foreach(GameObject item in itemList) {
			CreateSlotButton(item, state);
		}
	}
	
	private void CreateSlotButton(GameObject item, ShopSlotButton.STATE state) {
		if(item != null) {
			int prize	= GetPrize(item);
			
			// Items priced zero or less get no button at all.
			if(0 < prize) {
				GameObject itemButton = Instantiate(prefabShopSlotButton) as GameObject;	
				itemButton.transform.parent	= transform;
				// The name packs the state, the prize's digit count, the prize and the item name:
				// state value 1, prize 150 and item Foo give item_1type_3150FooButton. Because the
				// digit count comes first, names compared as text put a 3-digit prize before any
				// 4-digit one.
				itemButton.name		= "item_" + (int)state + 
							    "type_" + prize.ToString().Length +
							    prize + item.name + "Button";

				ShopSlotButton itemButtonScript	= itemButton.GetComponent<ShopSlotButton>();
				itemButtonScript.SetItem(item);
				itemButtonScript.itemSelectedAction = shopGUI.SetSelectedItem;
				itemButtonScript.SetState(state);
				shopButtonList.Add(itemButtonScript);
			}
		}
	}
	
	private void CreateBuyAllButton(ShopSlotButton.STATE state, Item.TYPE itemType) {
		// The buy-all item is the SPECIAL prefab for ALL_BOWS or ALL_BRACERS. Unlike in
		// CreateSlotButton, its button is created whatever its price.
		GameObject item	= prefabManager.GetPrefabItem(PrefabManager.GameElement.SPECIAL, itemType);	
		int prize		= GetPrize(item);
						
		GameObject itemButton				= Instantiate(prefabShopSlotButton) as GameObject;	
		itemButton.transform.parent			= transform;
		itemButton.name						= "item_" + (int)state + 
											  "type_" + prize.ToString().Length +
											  prize + item.name + "Button";
		
		ShopSlotButton itemButtonScript		= itemButton.GetComponent<ShopSlotButton>();
		itemButtonScript.specialShopButton	= true;
		
		itemButtonScript.SetItem(item);
		itemButtonScript.itemSelectedAction = shopGUI.SetSelectedItem;
		itemButtonScript.specialSelectedAction = SetBuyAll;
		itemButtonScript.SetState(state);
	}
	
	/// <summary>
	/// Every available item is bought at cost 0, and then the buy-all price is deducted once. The
	/// buttons of the bought items turn to SOLD; locked ones stay locked.
	/// </summary>
	public void SetBuyAll(ShopSlotButton shopBuyAllButton) {
		foreach(GameObject item in unlockedItemsList) {
			Item itemScript = item.GetComponent<Item>();
			GameController.GetInstance().BuyItem(itemScript.type, itemScript.getItemGlobalType(), 0);
		}

		GameController.GetInstance().QuitMoney(shopBuyAllButton.slotItemObject.GetComponent<Item>().price);
		// Persists once, after every purchase and the deduction, rather than once per item.
		GameController.GetInstance().CallPersist();
		
		foreach(ShopSlotButton itemButton in shopButtonList) {
			if(unlockedItemsList.Contains(itemButton.slotItemObject))
				itemButton.SetState(ShopSlotButton.STATE.SOLD);
		}
		
		// The buy-all button has to be set on its own because it is not in shopButtonList.
		shopBuyAllButton.SetState(ShopSlotButton.STATE.SOLD);

		shopGUI.NotifyInitBoughtItem();
	}
	
	private int GetPrize(GameObject item) {
		// Potions carry a plain price field, which PricesManager may overwrite. Other items report
		// their price through Item.getPrice.
		if(item.GetComponent<Potion>() != null) {
			return item.GetComponent<Potion>().price;
		}
		
		return item.GetComponent<Item>().getPrice();
	}
	
	/// Inits shops
	private void InitArrowShop() {
		OnArrowLoadEnded();
	}
	
	private void InitBowShop() {
		OnBowLoadEnded();
	}
	
	private void InitBracerShop() {
		OnBracerLoadEnded();
	}
	
	private void InitPotionsShop() {			
		OnPotionsLoadEnded();
	}
	
	private void OnPotionsLoadEnded() {
		Hashtable potionsTable = prefabManager.GetPrefabsTable(PrefabManager.GameElement.POTION);
		
		foreach(DictionaryEntry entry in potionsTable) {
			// Every potion in the table counts as available, and potions are never sorted into
			// sold or locked.
			unlockedItemsList.Add(entry.Value as GameObject);
		}
		
		UpdateShopItems();
	}
	
	private void OnArrowLoadEnded() {
		PutShopItemWhereItBelongs(PrefabManager.GameElement.ARROW, 
			(Item.TYPE arrowType) => {
				// Every arrow type except NORMAL_0 is offered. The bow and bracer shops likewise
				// leave out BONE_BOW and SOFT_LEATHER_BRACER.
				return (arrowType != Item.TYPE.NORMAL_0);
		});

		UpdateShopItems();
	}
	
	private void OnBowLoadEnded() {
		PutShopItemWhereItBelongs(PrefabManager.GameElement.BOW, 
			(Item.TYPE bowType) => {
				return (bowType != Item.TYPE.BONE_BOW);
		});
		
		UpdateShopWithBuyAllItems(Item.TYPE.ALL_BOWS);
	}
	
	private void OnBracerLoadEnded() {
		PutShopItemWhereItBelongs(PrefabManager.GameElement.BRACER, 
			(Item.TYPE bracerType) => {
				return (bracerType != Item.TYPE.SOFT_LEATHER_BRACER);
		});
		
		UpdateShopWithBuyAllItems(Item.TYPE.ALL_BRACERS);
	}
	
	private void PutShopItemWhereItBelongs(PrefabManager.GameElement type, Func<Item.TYPE,  bool> conditionToGoToShop) {
		Hashtable itemsTable = prefabManager.GetPrefabsTable(type);
		
		foreach(DictionaryEntry itemEntry in itemsTable) {
			// The key is unboxed as int and then converted to Item.TYPE.
			Item.TYPE itemType = (Item.TYPE)(int)itemEntry.Key;
			
			if(conditionToGoToShop(itemType)) {
				GameObject prefab = itemEntry.Value as GameObject;
				
				// Availability is checked first, so a type found in both AvailableInShop and
				// Inventory is listed as available. A type found in neither is locked.
				if(gameController.AvailableInShop.ContainsKey(itemType)) {
					unlockedItemsList.Add(prefab);		
				} else if(gameController.Inventory.ContainsKey(itemType)) {
					soldItemsList.Add(prefab);	
				} else {
					lockedItemsList.Add(prefab);	
				}
			}
		}
	}

}
