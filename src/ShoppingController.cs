/*
 * Connects shop navigation to the 3D shop scene. After Init it receives the index of each shop the
 * camera path reaches, stores it as currentShop and tells every registered IShop3DListener which
 * Shop.TYPE is selected. It also moves the character's hand between the two waypoints of the
 * current shop and shows or hides the item model that matches a chosen prefab.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShoppingController : MonoBehaviour { 
	
	public CharacterShop character;					// Character in 3D shop	
	public ShoppingMoveController shopMoveController; // Controller which allows shops navegation. Set slide axis
	public ShoppingArmPoints characterWayPoints;	// Waypoints for character animation hand between shops
	public LinearMove characterMover;				// Class which moves the character
	
	private int currentShop;						// Current index wich contains the current shop

	/// <summary>
	/// The list is static and created in Awake, so listeners can be added only after Awake has run,
	/// and OnDestroy empties it.
	/// </summary>
	private static List<IShop3DListener> shopListeners;
	
	public static void AddListener(IShop3DListener listener) {
		shopListeners.Add(listener);
	}
	
	public static void RemoveListener(IShop3DListener listener) {
		shopListeners.Remove(listener);
	}

	void Awake () {
		useGUILayout						= false;
		shopListeners = new List<IShop3DListener>();
	}
	
	void OnDestroy() {
		character						= null;
		shopMoveController				= null;
		characterWayPoints				= null;
		characterMover					= null;
		
		if(shopListeners != null){ shopListeners.Clear(); shopListeners = null;}
	}
	
	public void Init() {
		shopMoveController.Init();
		
		// Each Init adds a handler, so every Init needs a matching End, or SetShop runs once for
		// each extra subscription.
		ShoppingMoveController.SetShopEvent += SetShop;
		
		currentShop	= 0;
	}
	
	public void End() {
		ShoppingMoveController.SetShopEvent -= SetShop;
		shopMoveController.End();
	}
	
	public void SetShop(int shopType) {
		currentShop	= shopType;
		
		// The index is cast straight to Shop.TYPE, so shop 0 is POTION_SHOP and shop 3 is
		// BOW_SHOP, and the order of the shops must follow the enum.
		EmitSelectedMenu((Shop.TYPE) shopType);
	}

	public void GoToShop(int shopIndex) {
		this.shopMoveController.GoToShop(shopIndex);
	}
	
	/***** CHARACTER 3D ANIMATION *****/
	public void SetCharacterAnimation(GameObject gameItemPrefab) {
		// Waypoints come in pairs per shop, so with currentShop 2 the hand moves from
		// armTransform[4] to armTransform[5] over the distance between them.
		characterMover.distance		= characterWayPoints.Distance(currentShop);
		characterMover.Init(characterWayPoints.GetArmsStartTransform(currentShop), characterWayPoints.GetArmsEndTransform(currentShop));
		characterMover.transform.rotation = characterWayPoints.GetArmsEndTransform(currentShop).rotation;
		
		if(gameItemPrefab.GetComponent<Potion>() != null) {
			Potion potion = gameItemPrefab.GetComponent<Potion>();
			
			if(potion.type == Potion.TYPE.HEALTH) {
				character.ShowHealthPotion();
			} else {
				character.ShowDamagePotion(gameItemPrefab.name);
			}
		} else {
			Item item = gameItemPrefab.GetComponent<Item>();
			
			// Item global types other than ARROW, BOW and BRACER show nothing.
			switch(item.globalType) {
				case Item.GLOBAL_TYPE.ARROW:
					character.ShowArrow(gameItemPrefab.name);
					break;
				
				case Item.GLOBAL_TYPE.BOW:
					character.ShowBow(gameItemPrefab.name);
					break;
				
				case Item.GLOBAL_TYPE.BRACER:
					character.ShowBracer(gameItemPrefab.name);
					break;
			}
		}
	}
	
	public void QuitCharacterAnimation(GameObject gameItemPrefab) {
		characterMover.distance		= characterWayPoints.Distance(currentShop);
		// Start and end are swapped so the hand moves back along the same pair.
		characterMover.Init(characterWayPoints.GetArmsEndTransform(currentShop), characterWayPoints.GetArmsStartTransform(currentShop));
		
		if(gameItemPrefab.GetComponent<Potion>() != null) {
			Potion potion = gameItemPrefab.GetComponent<Potion>();
			
			if(potion.type == Potion.TYPE.HEALTH) {
				character.HideHealthPotion();
			} else {
				character.HideDamagePotion();
			}
		} else {
			Item item = gameItemPrefab.GetComponent<Item>();
			
			switch(item.globalType) {
				case Item.GLOBAL_TYPE.ARROW:
					character.HideArrow();
					break;
				
				case Item.GLOBAL_TYPE.BOW:
					character.HideBow();
					break;
				
				case Item.GLOBAL_TYPE.BRACER:
					character.HideBracer();
					break;
			}
		}
	}
	
	private static void EmitSelectedMenu(Shop.TYPE shopType) {
		foreach(IShop3DListener listener in shopListeners) {
			listener.SetSelectedMenu(shopType);
		}
	}
}
