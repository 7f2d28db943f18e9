/*
 * Shows a context menu over a tapped tower or strategic slot so the player can build, upgrade or
 * delete. Init creates five submenu objects as children and closes the menu. ShowMenu picks one
 * submenu from the element's type and state, places it beside the element on screen with an arrow
 * pointing at it, and sets each button's texture and click handler from unlock state and the soul
 * total. Each action handler first calls HideMenu and then tells the element to act.
 * NotifySoulsUpdate rebuilds the open submenu whenever the soul total changes.
 */
using UnityEngine;
using System.Collections.Generic;

public class BoxMenuContext : SGImage {
	
	public GameObject newTowerMenuPrefab;
	public GameObject updateTowerMenuPrefab;
	public GameObject deleteTowerMenuPrefab;
	public GameObject newStrategicMenuPrefab;
	public GameObject deleteStrategicMenuPrefab;
	public Color enoughtEctoplasmColor;
	public Color notEnoughtEctoplasmColor;
	public Texture2D lockedElement;
	public Texture2D lockedElementPushed;
	public Texture2D updateTower;
	public Texture2D updateTowerPushed;
	public Texture2D updateTowerDisabled;
	public Texture2D updateTowerDisabledPushed;

	/// <summary>
	/// These are screen-pixel margins. The menu is kept leftRightMargin from each side, and
	/// topMargin reduces the height used to choose whether the menu goes above or below.
	/// </summary>
	private int leftRightMargin = 73;
	private int topMargin = 110;

	private GameController gameController;
	private SGImage newTowerMenu;
	private SGImage updateTowerMenu;
	private SGImage deleteTowerMenu;
	private SGImage newStrategicMenu;
	private SGImage deleteStrategicMenu;
	private BaseElement actualElement;
	/// <summary>
	/// This starts true so that the HideMenu at the end of Init really runs Hide. HideMenu does
	/// nothing while it is false.
	/// </summary>
	private bool showingMenu = true;
	/// <summary>
	/// This holds the last total given to NotifySoulsUpdate. Until the first call it is 0, so any
	/// item costing more than zero shows as unaffordable.
	/// </summary>
	private int totalSouls = 0;

	private SortedDictionary<GameObject, bool> strategicsDict;
	private SortedDictionary<GameObject, bool> towersDict; 

	private string soundFailCreateElement = "GUI_FailCreateElement";

	void Awake() {
		useGUILayout = false;
	}

	/// <summary>
	/// The submenus are built only once, but HideMenu runs on every call, so calling Init also
	/// closes an open menu.
	/// </summary>
	public override void Init() {
		if (!properties.initialized) {
			gameController = GameController.GetInstance();

			newTowerMenu = SGUtils.CreateSGObject<SGImage>("0_menu_newTowerMenu", newTowerMenuPrefab);
			newTowerMenu.transform.parent = transform;

			updateTowerMenu = SGUtils.CreateSGObject<SGImage>("1_menu_updateTowerMenu", updateTowerMenuPrefab);
			updateTowerMenu.transform.parent = transform;

			deleteTowerMenu = SGUtils.CreateSGObject<SGImage>("2_menu_deleteTowerMenu", deleteTowerMenuPrefab);
			deleteTowerMenu.transform.parent = transform;

			newStrategicMenu = SGUtils.CreateSGObject<SGImage>("3_menu_newStrategicMenu", newStrategicMenuPrefab);
			newStrategicMenu.transform.parent = transform;

			deleteStrategicMenu = SGUtils.CreateSGObject<SGImage>("4_menu_deleteStrategicMenu", deleteStrategicMenuPrefab);
			deleteStrategicMenu.transform.parent = transform;

			base.Init();
		}
		this.HideMenu();
	}

	/// <summary>
	/// Shows the menu.
	/// </summary>
	/// <returns><c>true</c>, if menu can be showed, <c>false</c> otherwise.</returns>
	/// <param name="element">Element.</param>
	public bool ShowMenu(BaseElement element) {
		// Opens only when no menu is showing; otherwise it returns false without switching. A
		// caller must call HideMenu before moving to another element.
		if(this.showingMenu == false) {
			this.actualElement = element;
			updateMenu(this.actualElement);
			return true;
		}
		return false;
	}

	/// <summary>
	/// An empty tower slot gets the build menu, a tower with a level-up object gets upgrade, and a
	/// tower without one gets delete only. Strategic slots get build when empty and delete
	/// otherwise. Any other type just activates the object and sets showingMenu.
	/// </summary>
	private void updateMenu(BaseElement element) {
		this.gameObject.SetActive(true);
		this.showingMenu = true;
		switch(element.type) {
			case BaseElement.TYPE.TOWERS:
				if(element.IsEmpty()) {
					ShowNewTowerMenu(element);
				}
				else if(element.GetTower().GetLevelUpObject() != null) {
					ShowUpdateTowerMenu(element);
				}
				else {
					ShowDeleteTowerMenu(element);
				}
				break;
			case BaseElement.TYPE.STRATEGIC:
				if(element.IsEmpty()) {
					ShowNewStrategicMenu(element);
				}
				else {
					ShowDeleteStrategicMenu(element);
				}
				break;
		}
	}

	/// <summary>
	/// Returns true only when it actually closed a menu. It clears the element's touched state and
	/// forgets the element, so NotifySoulsUpdate stops refreshing.
	/// </summary>
	public bool HideMenu() {
		if(showingMenu) {
			this.Hide();
			if(this.actualElement != null) {
				this.actualElement.TouchedDesactive();
			}
			this.actualElement = null;
			this.showingMenu = false;
			return true;
		}
		return false;
	}

	private void ShowNewTowerMenu(BaseElement element) {
		PositionMenuInScene(newTowerMenu, element.gameObject);
		towersDict = gameController.GetTowers();
		int towerCount = 0;

		SGObject menu = newTowerMenu.FindChild("1_box_Options");
		foreach(var item in towersDict) 
		{
			
			GameObject listElement = item.Key;
			Towers.TYPE type = listElement.GetComponent<Towers>().type;
			// Only base-level towers are listed: the enum name is split at '_' and kept when its
			// second part is "0". For example, A_0 is shown and A_1 is not. Every TYPE name needs
			// a '_', or the [1] index throws.
			string[] splittedType = type.ToString().Split('_');
			
			if(splittedType[1] == "0")
			{
				GameObject towerPrefab = gameController.GetPrefab(type);
				Towers tower = towerPrefab.GetComponent<Towers>();
				
				// Buttons are found as "0_button", "1_button" and so on, counted over listed
				// towers only. The prefab needs one button per base-level tower, in dictionary
				// order.
				SGButton towerButton = menu.FindChild<SGButton>( towerCount + "_button");
				ObjectGuiInfo guiInfo = towerPrefab.GetComponent<ObjectGuiInfo>();
				
				// A false value marks a locked tower. It gets the lock icon, and a click only
				// plays the fail sound.
				if(item.Value == false)
				{
					towerButton.SetImageTexture(lockedElement);
					towerButton.pressedTexture = lockedElementPushed;
					towerButton.OnClickAction = delegate(SGEvent eventDown, SGEvent eventUp) {
						SoundPool.PlaySound(soundFailCreateElement,SoundPool.SoundType.GUI);
					};
				}

				else
				{
					towerButton.FindChild<SGLabel>("1_label_SoulCost").SetText (tower.GetSoulCost());
					
					// An item is affordable when its cost is not above totalSouls. With 50 souls,
					// a cost of 50 is enabled, while a cost of 51 gets the disabled icon and the
					// fail sound.
					if(tower.createSoulsCost > totalSouls)
					{
						towerButton.SetImageTexture(guiInfo.gameIconDisabled);
						towerButton.pressedTexture = guiInfo.gameIconDisabledPushed;
						towerButton.FindChild<SGLabel>("1_label_SoulCost").SetColor(notEnoughtEctoplasmColor);
						
						towerButton.OnClickAction = delegate(SGEvent eventDown, SGEvent eventUp) {
						SoundPool.PlaySound(soundFailCreateElement,SoundPool.SoundType.GUI);
						};
					}
					else
					{
						towerButton.SetImageTexture(guiInfo.gameIcon);
						towerButton.pressedTexture = guiInfo.gameIconPushed;
						towerButton.FindChild<SGLabel>("1_label_SoulCost").SetColor(enoughtEctoplasmColor);
						
						Towers.TYPE type2 = type;
						// The showingMenu check ignores clicks after the menu has closed. HideMenu
						// runs before CreateElement, so the touched state is cleared first.
						towerButton.OnClickAction = delegate(SGEvent eventDown, SGEvent eventUp) {
							if(showingMenu == true) {
								this.HideMenu();
								element.CreateElement(type2);
							}
						};
					}
				}
				towerCount++;
			}
		}

		newTowerMenu.Show();
		newTowerMenu.UpdateSGObject();
		newTowerMenu.UpdateChildrenHierarchy();
	}
	
	private void ShowUpdateTowerMenu(BaseElement element) {
		
		PositionMenuInScene(updateTowerMenu, element.gameObject);
		Towers tower = element.GetTower();
		Towers nextTower = element.GetNextLevel();
		
		// The upgrade is offered only if the next level's prefab is unlocked. The indexer requires
		// that prefab to be a key in the dictionary.
		Towers.TYPE nextTowerType = nextTower.GetComponent<Towers>().type;
		
		SGObject menu = updateTowerMenu.FindChild("1_box_Options");
		
		
		SGButton buttonTowerUpdate = menu.FindChild<SGButton>("0_button_towerUpdate");
		
		towersDict = gameController.GetTowers();
		if(towersDict[gameController.GetPrefab(nextTowerType)] == false)
		{
			buttonTowerUpdate.SetImageTexture(lockedElement);
			buttonTowerUpdate.pressedTexture = lockedElementPushed;
			buttonTowerUpdate.OnClickAction = delegate(SGEvent eventDown, SGEvent eventUp) {
				SoundPool.PlaySound(soundFailCreateElement,SoundPool.SoundType.GUI);
			};

			// When locked, both labels are emptied, hidden and marked canShow false. The unlocked
			// branch sets canShow back before showing them.
			buttonTowerUpdate.FindChild<SGLabel>("2_label_TowerLevel").SetText("");
			buttonTowerUpdate.FindChild<SGLabel>("2_label_TowerLevel").Hide();
			buttonTowerUpdate.FindChild<SGLabel>("2_label_TowerLevel").properties.canShow = false;
			
			buttonTowerUpdate.FindChild<SGLabel>("1_label_SoulCost").SetText("");
			buttonTowerUpdate.FindChild<SGLabel>("1_label_SoulCost").Hide();
			buttonTowerUpdate.FindChild<SGLabel>("1_label_SoulCost").properties.canShow = false;
		}
		else
		{
			buttonTowerUpdate.FindChild<SGLabel>("1_label_SoulCost").properties.canShow = true;
			buttonTowerUpdate.FindChild<SGLabel>("1_label_SoulCost").Show();
			buttonTowerUpdate.FindChild<SGLabel>("1_label_SoulCost").SetText(nextTower.GetSoulCost());
			buttonTowerUpdate.FindChild<SGLabel>("2_label_TowerLevel").properties.canShow = true;
			buttonTowerUpdate.FindChild<SGLabel>("2_label_TowerLevel").Show();
			buttonTowerUpdate.FindChild<SGLabel>("2_label_TowerLevel").SetText (nextTower.GetLevel());
			buttonTowerUpdate.FindChild<SGLabel>("1_label_SoulCost").SetText(tower.GetLevelUpObject().GetComponent<Towers>().createSoulsCost);
			// Affordability compares the level-up object's createSoulsCost with totalSouls, using
			// the same not-above rule as the build menu.
			if(tower.GetLevelUpObject().GetComponent<Towers>().createSoulsCost > totalSouls)
			{
				buttonTowerUpdate.FindChild<SGLabel>("1_label_SoulCost").SetColor(notEnoughtEctoplasmColor);
				buttonTowerUpdate.SetImageTexture(updateTowerDisabled);
				buttonTowerUpdate.pressedTexture = updateTowerDisabledPushed;
				buttonTowerUpdate.OnClickAction = delegate(SGEvent eventDown, SGEvent eventUp) {
					SoundPool.PlaySound(soundFailCreateElement,SoundPool.SoundType.GUI);
				};
			}
			else
			{
				buttonTowerUpdate.FindChild<SGLabel>("1_label_SoulCost").SetColor(enoughtEctoplasmColor);
				buttonTowerUpdate.SetImageTexture(updateTower);
				buttonTowerUpdate.pressedTexture = updateTowerPushed;
				buttonTowerUpdate.OnClickAction = delegate(SGEvent eventDown, SGEvent eventUp) {
					if(this.showingMenu == true) {
						this.HideMenu();
						element.LevelUp();
					}
				};
			}
		}
		
		SGButton buttonTowerDelete = menu.FindChild<SGButton>("1_button_towerDelete");
		
		// Delete stays available whether the upgrade is locked, affordable or not.
		buttonTowerDelete.OnClickAction = delegate(SGEvent eventDown, SGEvent eventUp) {
			if(this.showingMenu == true) {
				this.HideMenu();
				element.DestroyElement();
			}
		};

		updateTowerMenu.Show();
		updateTowerMenu.UpdateSGObject();
		updateTowerMenu.UpdateChildrenHierarchy();
	}
	
	private void ShowDeleteTowerMenu(BaseElement element) {
		
		PositionMenuInScene(deleteTowerMenu, element.gameObject);
		
		SGObject menu = deleteTowerMenu.FindChild("1_box_Options");

		
		
		SGButton buttonTowerDelete = menu.FindChild<SGButton>("0_button_towerDelete");
		buttonTowerDelete.OnClickAction = delegate(SGEvent eventDown, SGEvent eventUp) {
			if(this.showingMenu == true) {
				this.HideMenu();
				element.DestroyElement();
			}
		};

		deleteTowerMenu.Show();
		deleteTowerMenu.UpdateSGObject();
		deleteTowerMenu.UpdateChildrenHierarchy();
	}
	
	private void ShowNewStrategicMenu(BaseElement element) {
		
		PositionMenuInScene(newStrategicMenu, element.gameObject);
		strategicsDict = gameController.GetStrategic();
		int strategicCount = 0;

		SGObject menu = newStrategicMenu.FindChild("1_box_Options");
		// Unlike towers, every strategic entry is listed, and each one takes the next numbered
		// button.
		foreach(var item in strategicsDict) 
		{
			GameObject listElement = item.Key;
			StrategicObject.TYPE type = listElement.GetComponent<StrategicObject>().type;
			
			SGButton strategicButton = menu.FindChild<SGButton>( strategicCount + "_button");
			
			GameObject strategicPrefab = gameController.GetPrefab(type);
			ObjectGuiInfo guiInfo = strategicPrefab.GetComponent<ObjectGuiInfo>();
			
			if(item.Value == false)
			{
				strategicButton.SetImageTexture(lockedElement);
				strategicButton.pressedTexture = lockedElementPushed;
				strategicButton.OnClickAction = delegate(SGEvent eventDown, SGEvent eventUp) {
					SoundPool.PlaySound(soundFailCreateElement,SoundPool.SoundType.GUI);
				};
			}
			else
			{
				strategicButton.FindChild<SGLabel>("1_label_SoulCost").SetText( gameController.GetPrefab(type).GetComponent<StrategicObject>().GetSoulCost());
				
				if(gameController.GetPrefab(type).GetComponent<StrategicObject>().createSoulsCost > totalSouls)
				{
					strategicButton.FindChild<SGLabel>("1_label_SoulCost").SetColor(notEnoughtEctoplasmColor);
					strategicButton.SetImageTexture(guiInfo.gameIconDisabled);
					strategicButton.pressedTexture = guiInfo.gameIconDisabledPushed;
					strategicButton.OnClickAction = delegate(SGEvent eventDown, SGEvent eventUp) {
						SoundPool.PlaySound(soundFailCreateElement,SoundPool.SoundType.GUI);
					};
				}
				else
				{
					strategicButton.FindChild<SGLabel>("1_label_SoulCost").SetColor(enoughtEctoplasmColor);
					strategicButton.SetImageTexture(guiInfo.gameIcon);
					strategicButton.pressedTexture = guiInfo.gameIconPushed;
					StrategicObject.TYPE type2 = type;
					strategicButton.OnClickAction = delegate(SGEvent eventDown, SGEvent eventUp) {
						if(this.showingMenu == true) {
							this.HideMenu();
							element.CreateElement(type2);
						}
					};
				}
			}
			strategicCount++;
		}
		// The button after the last entry only plays the fail sound. With three entries, for
		// example, that is "3_button".
		SGButton forwardButton =  menu.FindChild<SGButton>( strategicCount + "_button");
		forwardButton.OnClickAction = delegate(SGEvent eventDown, SGEvent eventUp) {
			SoundPool.PlaySound(soundFailCreateElement,SoundPool.SoundType.GUI);
		};
		
		newStrategicMenu.Show();
		newStrategicMenu.UpdateSGObject();
		newStrategicMenu.UpdateChildrenHierarchy();
	}
	
	private void ShowDeleteStrategicMenu(BaseElement element) {
		
		PositionMenuInScene(deleteStrategicMenu, element.gameObject);
		
		SGObject menu = deleteStrategicMenu.FindChild("1_box_Options");
		
		SGButton buttonStrategicDelete = menu.FindChild<SGButton>("0_button_strategicDelete");
		buttonStrategicDelete.OnClickAction = delegate(SGEvent eventDown, SGEvent eventUp) {
			if(this.showingMenu == true) {
				this.HideMenu();
				element.DestroyElement();
			}
		};

		deleteStrategicMenu.Show();
		deleteStrategicMenu.UpdateSGObject();
		deleteStrategicMenu.UpdateChildrenHierarchy();
	}

	private void PositionMenuInScene(SGObject obj, GameObject pointer) {
		// WorldToScreenPoint's y grows upward from the screen bottom, while these GUI positions
		// grow downward. That is why the code below uses Screen.height - position.y.
		Vector3 position = Camera.main.WorldToScreenPoint(pointer.transform.position);
		float x;
		float y = 0;

		// The menu is centred on the element and then pushed inside the margins. On a 1024-wide
		// screen with a 300-wide menu, an element at x 100 gives 100-150 < 73, so x becomes 73.
		// One at x 1000 gives 1150 > 951, so x becomes 651.
		if((position.x - (obj.guiSize.x/2)) < leftRightMargin) { // Mira a la izq.
			x = leftRightMargin;
		}
		else if ((position.x + (obj.guiSize.x/2)) > Screen.width - leftRightMargin) { // Mira a la derecha
			x = (Screen.width - leftRightMargin) - obj.guiSize.x;
		}
		else {
			x = position.x - (obj.guiSize.x/2);
		}

		bool showUp;
		// Elements above half of (height minus topMargin) get the menu below them. On a 768-high
		// screen, y 500 gives 500/658 ≈ 0.76, so the menu opens below with its top at 268.
		if(position.y/(Screen.height - topMargin) > 0.5) { //Mira hacia abajo
			y = Screen.height - position.y;
			showUp = false;
		}
		else {
			y = Screen.height - position.y - obj.guiSize.y;
			showUp = true;
		}

		obj.SetPosition ((int)x, (int)y);
		// The arrow is centred on the element relative to the menu's left edge and clamped 5
		// pixels inside both edges. Because it reads obj.guiPosition, it follows the SetPosition
		// just above.
		x = Mathf.Clamp ((int)(position.x - obj.guiPosition.x - obj.FindChild<SGImage> ("0_image_ArrowUp").guiSize.x / 2), 5f, obj.guiSize.x - obj.FindChild<SGImage> ("0_image_ArrowUp").guiSize.x - 5f);
		obj.FindChild<SGImage> ("0_image_ArrowUp").guiPosition.x = x;
		obj.FindChild<SGImage> ("2_image_ArrowDown").guiPosition.x = x;

		// The up arrow shows when the menu sits below the element, and the down arrow when it sits
		// above; both share the same x.
		obj.FindChild<SGImage> ("0_image_ArrowUp").properties.canShow = !showUp;
		obj.FindChild<SGImage> ("2_image_ArrowDown").properties.canShow = showUp;
		obj.FindChild<SGImage> ("0_image_ArrowUp").UpdateSGObject ();
		obj.FindChild<SGImage> ("2_image_ArrowDown").UpdateSGObject ();
	}

	/// <summary>
	/// Rebuilds the open menu so items switch between enabled and disabled as souls change. With no
	/// element open, only the total is stored.
	/// </summary>
	public void NotifySoulsUpdate(int total) {
		this.totalSouls = total;
		if(this.actualElement != null) {
			this.updateMenu(actualElement);
		}
	}
}
