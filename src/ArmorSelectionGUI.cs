/*
 * Drives the pre-level equipment screen, where the player fills a quiver with arrows, picks a bow
 * and a bracer, sees potions and then starts the level. Init looks up the child widgets of the
 * instantiated prefab once and wires the button callbacks. UpdateGUI must then run each time the
 * screen is entered, because it reloads the bow and bracer preview, the money and every inventory
 * scroll from GameController. The selection in each scroll is remembered in a Hashtable keyed by
 * scroll, and lastSelectedItem is what the book button opens. The start button copies the quiver
 * into CarcajInventory, persists the chosen bow and bracer, hands them to LevelController and
 * loads the level behind a loading screen.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ArmorSelectionGUI : MonoBehaviour{
	/// <summary>
	/// Guards Init so the widget lookups and callback wiring run only once, even when Init is
	/// called before Start.
	/// </summary>
	private Boolean initialized;
	
	GameController gameController;
	LevelController levelController;
	
	// SGObject ---------------------------------
	SGImage armorGuiBox;
	SGImage quiverBox;
	SGScroll quiverScroll;
	SGScroll arrowScroll;
	SGScroll bowScroll;
	SGScroll bracerScroll;
	SGImage tabSelector;
	SGButton arrowTabButton;
	PotionsPanel potionsPanel;
	SGLabel selectedElementTitle;
	SGButton startGameButton;
	SGButton backButton;
	SGButton moneyButton;
	SGButton marketButton;
	SGButton bookButton;
	SGButton bookButtonArrow;
	SGLabel moneyLabel;
	
	public Camera archerCamera;
	public GameObject armorSelectionGUIPrefab;
	public GameObject potionGUIPrefab;
	
	//Stored References ---------------------------
	GameObject selectedBowPrefab;
	GameObject selectedBracerPrefab;
	/// <summary>
	/// One button per unlocked quiver slot, in slot order; it starts empty, so Length is zero until
	/// ReloadQuiverBag sizes it.
	/// </summary>
	GameSlotButton[] quiverList = new GameSlotButton[0];
	/// <summary>
	/// Maps each scroll to the button last selected in it; the Hashtable indexer yields null for a
	/// scroll with no entry, which the null checks below rely on.
	/// </summary>
	Hashtable lastSelectedObjectInScroll;
	/// <summary>
	/// Item that the book button opens; set by slot clicks, by tab switches that restore a
	/// selection and by ReloadBowBag.
	/// </summary>
	GameObject lastSelectedItem;
	/// <summary>
	/// Scroll currently shown; a tab press that matches it does nothing.
	/// </summary>
	SGScroll lastScroll;
	
	//Animations ---------------------------------
	public SGAnimation showMenuAnim;
	
	/// <summary>
	/// Slot count read by the last ReloadQuiverBag; zero means the quiver box is hidden and the
	/// start button never warns.
	/// </summary>
	int quiverSize;
	/// <summary>
	/// Set once the start button has warned about an empty quiver, so the next press starts anyway;
	/// UpdateGUI clears it.
	/// </summary>
	Boolean rememberedEmptySlots;

	
	int levelTipStartRange;
	int levelTipStopRange;
	
	/// <summary>
	/// Makes the arrow-click tutorial step fire only on the first arrow click in this component's
	/// lifetime.
	/// </summary>
	Boolean initializedTutorial;
	/// <summary>
	/// Blocks repeat money-button presses while the store is opening, so the store handlers are not
	/// subscribed twice.
	/// </summary>
	Boolean bankButtonPushed;
	
	void Awake(){
		useGUILayout = false;
	}
	// Use this for initialization
	void Start (){
		Init ();
	}
	
	public void Init(){
		if(!initialized){
			gameController = GameController.GetInstance();
			levelController = LevelController.GetInstance();
			
			armorGuiBox = SGUtils.CreateSGObject<SGImage>("0_box_ArmorSelectionGUI",armorSelectionGUIPrefab);
			armorGuiBox.transform.parent = this.transform;
			
			showMenuAnim = SGAnimation.GetAnimation(armorGuiBox.FindChild("0_box_MainSelector").gameObject, "showM");
			
			quiverBox = armorGuiBox.FindChild<SGImage>("1_box_QuiverBox");
			quiverScroll = quiverBox.FindChild<SGScroll>("0_scroll_Items");
			
			SGImage mainSelector = armorGuiBox.FindChild("0_box_MainSelector").FindChild<SGImage>("0_box_ElementSelector");
			arrowScroll = mainSelector.FindChild("1_box_ItemsLists").FindChild<SGScroll>("0_scroll_ArrowInventory");
			bowScroll = mainSelector.FindChild("1_box_ItemsLists").FindChild<SGScroll>("1_scroll_BowInventory");
			bracerScroll = mainSelector.FindChild("1_box_ItemsLists").FindChild<SGScroll>("2_scroll_BraceletInventory");
			
			tabSelector = mainSelector.FindChild("0_box_MenuBox").FindChild<SGImage>("5_image_SelectorImage");
			
			lastSelectedObjectInScroll = new Hashtable(5);
			
			selectedElementTitle = mainSelector.FindChild("2_box_SelectedName").FindChild<SGLabel>("0_label_Text");
			
			arrowTabButton = mainSelector.FindChild("0_box_MenuBox").FindChild<SGButton>("1_button_TabArrows");
			AddTabAction(arrowTabButton, arrowScroll);
			AddTabAction(mainSelector.FindChild("0_box_MenuBox").FindChild<SGButton>("3_button_TabBows"), bowScroll);
			AddTabAction(mainSelector.FindChild("0_box_MenuBox").FindChild<SGButton>("4_button_TabBracers"), bracerScroll);
			
			//potionsPanel GUI
			potionsPanel = SGUtils.CreateSGObject<PotionsPanel>("10_box_potionsPanel",potionGUIPrefab);
			potionsPanel.transform.parent = this.transform;
			potionsPanel.SetMode(true);

			marketButton = mainSelector.FindChild<SGButton>("3_button_MarketButton");
			marketButton.OnClickAction = delegate(SGEvent onUp, SGEvent onDown) {
				TutorialController.Instance.SetNoTutorial();
				SoundPool.PlaySound("GUI_Madera", SoundPool.SoundType.GUI);
				ScreenControllerGUI.GetInstance().UpdateMenuState(ScreenControllerGUI.State.SHOP);
			};
			
			bookButton = mainSelector.FindChild<SGButton>("4_button_BookButton");
			bookButtonArrow = bookButton.FindChild<SGButton>("0_button_BookArrow");
			AddBookAction();
			
			backButton = armorGuiBox.FindChild<SGButton>("4_button_BackButton");
			backButton.OnClickAction = delegate(SGEvent onUp, SGEvent onDown) {
				TutorialController.Instance.SetNoTutorial();
				SoundPool.PlaySound("GUI_Back", SoundPool.SoundType.GUI);
				ScreenControllerGUI.GetInstance().UpdateMenuState(ScreenControllerGUI.State.MAINMENU);
			};
			
			startGameButton = armorGuiBox.FindChild<SGButton>("5_button_StartButton");
			startGameButton.OnClickAction = delegate(SGEvent onUp, SGEvent onDown) {
				// Disabled at once so repeated taps cannot start loading twice; it is enabled
				// again only on the empty-quiver warning path.
				startGameButton.SetDisabled(true);
				
				// Becomes true as soon as any quiver slot holds an arrow.
				bool noArrowsSelected = false;
				
				// Guardamos las flechas en el carcaj
				CarcajInventory.Instance.Reset();
				
				SoundPool.PlaySound("GUI_Go", SoundPool.SoundType.GUI);
				
				// The slot index is kept, so an arrow in quiver slot 2 goes to carcaj slot 2 even
				// when earlier slots are empty.
				for(int j = 0; j < gameController.getCarcajSlot(); j++){
					if(quiverList[j] != null){
						if(!quiverList[j].IsEmpty()){
							CarcajInventory.Instance.SetItem(j, quiverList[j].slotItemObject);
							noArrowsSelected = true;
						}
					}
				}
				
				// Example: a 3-slot quiver with nothing in it shows the message on the first
				// press; on the next press rememberedEmptySlots is true, so the level starts with
				// an empty quiver.
				if(quiverSize>0 && !rememberedEmptySlots && !noArrowsSelected){
					startGameButton.SetDisabled(false);
					ScreenControllerGUI.GetInstance().ShowMessagePanel(null,Lang.getText("ARMORSELECTION_NOSELECTEDARROWMESSAGE"));
					rememberedEmptySlots = true;
				}else{			
					TutorialController.Instance.SetNoTutorial();
					
					// The chosen types are saved as defaults and persisted, so the next UpdateGUI
					// preselects them.
					gameController.setBowDefault(selectedBowPrefab.GetComponent<Bow>().getItemType());
					gameController.setBracerDefault(selectedBracerPrefab.GetComponent<Bracer>().getItemType());
					gameController.CallPersist();
					
					levelController.SetBow(selectedBowPrefab);
					levelController.SetBracer(selectedBracerPrefab);
					// The level loads only in the loading screen's callback, right after the
					// UPDATE_MAP preference is set.
					LoadingScreen.GetInstance().ShowChangeLevelScreen(null,delegate {
						PlayerPrefs.SetInt(" UPDATE_MAP", 1);
						LevelController.GetInstance().LoadLevel();
					},levelTipStartRange,levelTipStopRange);
				}
			};
			
			moneyButton = armorGuiBox.FindChild<SGButton>("2_button_MoneyButton");
			moneyButton.OnClickAction = delegate(SGEvent eventDown, SGEvent eventUp) {
				if(!bankButtonPushed){
					bankButtonPushed = true;
					
					TutorialController.Instance.SetNoTutorial();
					SoundPool.PlaySound("GUI_CoinsPackBuyed", SoundPool.SoundType.GUI);
					
					// Each handler removes both subscriptions, so whichever store outcome fires,
					// neither handler stays attached.
					SkullStore.OnSuccesfulInit += ShowBankPanel;
					SkullStore.OnFailedInit += CantShowPanel;
					SkullStore.Instance.StoreOpening();
				}
			};
			moneyLabel = moneyButton.FindChild<SGLabel>("1_label_Text");
			
			initialized = true;
			armorGuiBox.Init();
		}
	}
	
	/// <summary>
	/// Runs when the store opens; it shows the bank panel with its back button at this screen's
	/// back-button position and refreshes the money label when the panel closes.
	/// </summary>
	void ShowBankPanel(){
		ScreenControllerGUI.GetInstance().ShowBankPanel(delegate {
			UpdateMoney();
		},backButton.guiPositions.position);
		
		bankButtonPushed = false;
		SkullStore.OnSuccesfulInit -= ShowBankPanel;
		SkullStore.OnFailedInit -= CantShowPanel;
	}
	
	/// <summary>
	/// Failure path: it only releases the press guard and unsubscribes, so the money button can be
	/// tried again.
	/// </summary>
	void CantShowPanel(){
		bankButtonPushed = false;
		SkullStore.OnSuccesfulInit -= ShowBankPanel;
		SkullStore.OnFailedInit -= CantShowPanel;
	}
	
	/// <summary>
	/// Passing true rebuilds and empties the quiver, while false keeps the slots and their arrows.
	/// Bow and bracer are set before their bags reload, so the reload loops can match the selected
	/// prefab and remember its button.
	/// </summary>
	public void UpdateGUI(Boolean resetQuiver){
		SetSelectedBow(gameController.getBowDefault());
		SetSelectedBracer(gameController.getBracerDefault());
		SetBookAccessDisable(true);
		
		UpdateMoney();
		
		// Moves the tab highlight under the arrow tab, the scroll that is shown below.
		tabSelector.SetPosition((int)(arrowTabButton.guiPosition.x),(int)(tabSelector.guiPosition.y));
		tabSelector.UpdateSGObject();
		
		if(resetQuiver){
			ReloadQuiverBag();
		}else{
			quiverScroll.UpdateScrollList();
		}
		ReloadArrowBag();
		ReloadBowBag();
		ReloadBracerBag();
		ReloadPotionBag();
		
		armorGuiBox.Init();
		
		bowScroll.Hide();
		bracerScroll.Hide();
		arrowScroll.Show();
		
		// Example: a tip range of (3, 7) gives a start of 2 and a stop of 6 for the loading
		// screen.
		levelTipStartRange = (int)(levelController.GetLevelInfoDetail().tips.toLevelTips.x)-1;
		levelTipStopRange = (int)(levelController.GetLevelInfoDetail().tips.toLevelTips.y)-1;
		
		// Marks the arrow tab as open, so presses on it are ignored until another tab is chosen.
		lastScroll = arrowScroll;
		selectedElementTitle.SetText(string.Empty);
		selectedElementTitle.UpdateSGObject();
		rememberedEmptySlots = false;
	}
	
	public void Hide(){
		archerCamera.gameObject.SetActive(false);
		UnloadAssets ();
		GetComponent<SGImage>().Hide();
	}
	
	public void Show(){
		archerCamera.gameObject.SetActive(true);
		// The character preview is initialised again on every Show.
		archerCamera.GetComponent<CharacterPreview>().Init();
		GetComponent<SGImage>().Show();
	}
	
	public void PrepareMenu(){
		showMenuAnim.PrepareAnimation();
	}
	
	public void ShowMenu(){
		showMenuAnim.PlayAnimation();
	}

	
	/// <summary>
	/// Covers the four scrolls; the potions panel is left as it is.
	/// </summary>
	public void UnloadAssets(){
		arrowScroll.UnloadAssetsInHyerarchy();
		bracerScroll.UnloadAssetsInHyerarchy();
		bowScroll.UnloadAssetsInHyerarchy();
		quiverScroll.UnloadAssetsInHyerarchy();
	}

	/// <summary>
	/// Example: with 3 carcaj slots, children 0 to 2 are shown, emptied and wired, and every later
	/// child up to MAX_SLOTS is hidden with canShow off.
	/// </summary>
	private void ReloadQuiverBag(){
		quiverSize = gameController.getCarcajSlot();
		if(quiverSize>0){
			quiverBox.properties.canShow = true;
			
			quiverScroll.SetSize(quiverBox.guiSize);
			quiverList = new GameSlotButton[quiverSize];
			for(int i = 0; i < CarcajInventory.MAX_SLOTS; i++){
				if(quiverSize > i){
					quiverScroll.FindChild(i+"_image_SlotImage").properties.canShow = true;
					GameSlotButton arrowSlot = quiverScroll.FindChild(i+"_image_SlotImage").FindChild<GameSlotButton>("0_button_ArrowSlot");
					quiverList[i] = arrowSlot;
					arrowSlot.SetItem(null);
					arrowSlot.SetAvaible(true);
					
					// A fresh copy per iteration gives each delegate its own slot index instead of
					// the shared loop variable.
					int position = i;
					// Removes this slot's arrow and shifts later arrows left, so [A, B, C] clicked
					// at slot 0 becomes [B, C, empty]; the arrow tab is opened first.
					quiverList[position].OnClickAction = delegate(SGEvent onUp, SGEvent onDown) {
						SoundPool.PlaySound("GUI_Madera", SoundPool.SoundType.GUI);
						arrowTabButton.OnTouchDownAction(null);
						quiverList[position].Clear();
						for(int j = position+1; j < quiverList.Length; j++){
							quiverList[j-1].SetItem(quiverList[j].slotItemObject);
						}
						quiverList[quiverList.Length-1].Clear();
					};
				}else{
					quiverScroll.FindChild<SGImage>(i+"_image_SlotImage").Hide();
					quiverScroll.FindChild<SGImage>(i+"_image_SlotImage").properties.canShow= false;
				}
			}
			quiverBox.Show();
		}else{
			quiverBox.Hide();
			quiverBox.properties.canShow = false;
		}
		quiverScroll.UpdateScrollList();
	}
	
	/// <summary>
	/// Arrows sit two per row: item i goes to row i/2, slot i%2, so five arrows fill rows 0 and 1
	/// and the first slot of row 2.
	/// </summary>
	private void ReloadArrowBag() {	
		int i = 0;
		
		SortedDictionary<GameObject,object> availableArrows = gameController.GetArrows();
		
		foreach (GameObject slot in availableArrows.Keys) {
			SGImage imageDoubleSlots = arrowScroll.FindChild<SGImage>((i/2)+"_slot_DoubleSlot");
			imageDoubleSlots.properties.canShow = true;
			
			GameSlotButton slotButton = arrowScroll.FindChild((i/2)+"_slot_DoubleSlot").FindChild<GameSlotButton>((i%2)+"_slot_ArrowSlot");
			slotButton.properties.canShow = true;
			
			slotButton.OnClickAction = delegate(SGEvent upEvent, SGEvent downEvent){
				// Both branches add the arrow to the quiver and remember this button; the first
				// also unhighlights the button remembered before.
				if(lastSelectedObjectInScroll[arrowScroll] != null){
					((GameSlotButton)lastSelectedObjectInScroll[arrowScroll]).SetSelected(false);
					// InsertRowInQuever may leave the quiver unchanged, but the button is still
					// shown as selected and titled.
					InsertRowInQuever(slotButton.slotItemObject);
					lastSelectedObjectInScroll[arrowScroll] = slotButton;
				}else{
					InsertRowInQuever(slotButton.slotItemObject);
					lastSelectedObjectInScroll[arrowScroll] = slotButton;
				}

				if(initializedTutorial == false){
					initializedTutorial = true;
				TutorialController.Instance.SetTutorialState("menuTutorial:menuTutorialStep4");
				}
				
				SoundPool.PlaySound("GUI_Madera", SoundPool.SoundType.GUI);
				
				lastSelectedItem = slotButton.slotItemObject;
				
				selectedElementTitle.SetText(Lang.getText(slotButton.slotItemObject.GetComponent<ObjectGuiInfo>().objectName));
				SetBookAccessDisable(false);
				
				slotButton.SetSelected(true);
			};
			
			slotButton.SetSelected(false);
			
			imageDoubleSlots.Show();
			
			slotButton.SetItem(slot);
			i++;
		}
		
		// Empties every slot after the owned arrows; childCount*2 counts each child as a two-slot
		// row, and rows that are not found are skipped. With five arrows, j=5 empties slot 1 of
		// row 2 and the row stays visible, while j=6 empties row 3 and hides it.
		for(int j = i; j < arrowScroll.transform.childCount*2; j++){
			SGObject doubleSlot = arrowScroll.FindChild((j/2)+"_slot_DoubleSlot");
			Boolean isNotNull;
			
			if(doubleSlot != null){
				doubleSlot.FindChild<GameSlotButton>((j%2)+"_slot_ArrowSlot").SetItem(null);
				isNotNull = true;
			}else{
				isNotNull = false;
			}
			
			// A row whose first slot is past the owned arrows is empty.
			if(((j%2)==0)&&(isNotNull)){
				doubleSlot.properties.canShow = false;
				doubleSlot.Hide();
			}
		}
		
		arrowScroll.UpdateScrollList();
		arrowScroll.ResetScrollPosition();
	}
	
	private void ReloadPotionBag() {
		potionsPanel.loadPotionList();
	}
	
	/// <summary>
	/// One slot per bow, named by index; a click changes the selected prefab and the preview at
	/// once.
	/// </summary>
	private void ReloadBowBag() {
		int i = 0;
		
		SortedDictionary<GameObject,object> availableBows = gameController.GetBows();
		
		foreach (GameObject slot in availableBows.Keys) {
			GenericSlotButton buttonSlot = bowScroll.FindChild<GenericSlotButton>(i+"_slot_BowSlot");
			buttonSlot.SetItem(slot);
			
			buttonSlot.OnClickAction = delegate(SGEvent upEvent, SGEvent downEvent) {
				SoundPool.PlaySound("GUI_Madera", SoundPool.SoundType.GUI);
				if(lastSelectedObjectInScroll[bowScroll] != null){
					((GenericSlotButton)lastSelectedObjectInScroll[bowScroll]).SetSelected(false);
				}
				lastSelectedItem = buttonSlot.GetItem();
				
				lastSelectedObjectInScroll[bowScroll] = buttonSlot;
				
				SetBookAccessDisable(false);

				SetSelectedBow(buttonSlot.GetItem());
				
				buttonSlot.SetSelected(true);
				
				selectedElementTitle.SetText(Lang.getText(lastSelectedItem.GetComponent<ObjectGuiInfo>().objectName));
			};
			buttonSlot.properties.canShow = true;
			buttonSlot.SetSelected(false);
			
			buttonSlot.Show();
			
			// Remembers the button holding the current bow, so opening the bow tab highlights it
			// and shows its title.
			if(slot == selectedBowPrefab){
				lastSelectedItem = buttonSlot.GetItem();
				lastSelectedObjectInScroll[bowScroll] = buttonSlot;
			}
			
			i++;
		}
		
		// Slots after the owned bows are emptied but stay shown.
		for(int j = i; j < bowScroll.transform.childCount ; j++){
			
			GenericSlotButton slot = bowScroll.FindChild<GenericSlotButton>(j+"_slot_BowSlot");
			if(slot != null){
				slot.SetItem(null);
			}
		}
		
		bowScroll.UpdateScrollList();
		bowScroll.ResetScrollPosition();
	}
	

	/// <summary>
	/// Same layout as the bows; the current bracer's button is remembered, but lastSelectedItem is
	/// left unchanged here.
	/// </summary>
	private void ReloadBracerBag() {
		int i = 0;
		
		SortedDictionary<GameObject,object> availableBracers = gameController.GetBracers();
		
		foreach (GameObject slot in availableBracers.Keys) {
			GenericSlotButton buttonSlot = bracerScroll.FindChild<GenericSlotButton>(i+"_slot_BracerSlot");
			buttonSlot.SetItem(slot);
			
			buttonSlot.OnClickAction = delegate(SGEvent upEvent, SGEvent downEvent) {
				SoundPool.PlaySound("GUI_Madera", SoundPool.SoundType.GUI);
				if(lastSelectedObjectInScroll[bracerScroll] != null){
					((GenericSlotButton)lastSelectedObjectInScroll[bracerScroll]).SetSelected(false);
				}
				
				lastSelectedObjectInScroll[bracerScroll] = buttonSlot;
				
				SetBookAccessDisable(false);
				
				SetSelectedBracer(buttonSlot.GetItem());
				
				buttonSlot.SetSelected(true);
				
				lastSelectedItem = buttonSlot.GetItem();

				selectedElementTitle.SetText(Lang.getText(lastSelectedItem.GetComponent<ObjectGuiInfo>().objectName));
			};
			buttonSlot.properties.canShow = true;
			buttonSlot.SetSelected(false);
			
			buttonSlot.Show();
			
			if(slot == selectedBracerPrefab){
				lastSelectedObjectInScroll[bracerScroll] = buttonSlot;
			}
			
			i++;
		}
		
		for(int j = i; j < bracerScroll.transform.childCount; j++){
			
			GenericSlotButton slot = bracerScroll.FindChild<GenericSlotButton>(j+"_slot_BracerSlot");
			if(slot != null){
				slot.SetItem(null);
			}
		}
		
		bracerScroll.UpdateScrollList();
		bracerScroll.ResetScrollPosition();
	}
	
	/// <summary>
	/// Puts the arrow in the first empty slot unless it is already in the quiver. Example: [A,
	/// empty, C] with B gives [A, B, C]; with A or C nothing changes, and a full quiver is left as
	/// it is. The scan goes on past the first empty slot so that later duplicates are still found.
	/// </summary>
	private void InsertRowInQuever(GameObject arrowObject){
		bool saveArrow = false;
		bool collisionArrow = false;
		int pos = 0;
		
		for(int i = 0; i < quiverList.Length; i++){			
			if(quiverList[i].slotItemObject == null && !saveArrow){
				saveArrow = true;
				pos = i;
			}else{
				if(quiverList[i].slotItemObject == arrowObject){
					collisionArrow = true;
				}
			}
		}
		
		if(!collisionArrow && saveArrow){
			quiverList[pos].Show();
			quiverList[pos].SetItem(arrowObject);
		}
	}
	
	public void SetSelectedBow(GameObject bow){
		
		selectedBowPrefab = bow;
		
		// The preview swaps models by the prefab's GameObject name.
		archerCamera.GetComponent<CharacterPreview>().ChangeBow(bow.name);
	}
	
	public void SetSelectedBracer(GameObject bracer){
		
		selectedBracerPrefab = bracer;
		archerCamera.GetComponent<CharacterPreview>().ChangeBracer(bracer.name);
	}
	
	/// <summary>
	/// A tab switch hides the open scroll and clears its highlight and title. For the bow and
	/// bracer tabs it then restores the remembered button and enables the book. The arrow tab
	/// leaves the book disabled until an arrow is clicked.
	/// </summary>
	private void AddTabAction(SGButton button, SGScroll tab){
		button.OnTouchDownAction = delegate(SGEvent eventDown) {
			if(lastScroll != tab){
				if(lastScroll != null){
					lastScroll.Hide();
					
					if(lastSelectedObjectInScroll[lastScroll] != null){
						((SGButton)lastSelectedObjectInScroll[lastScroll]).SetSelected(false);
						selectedElementTitle.SetText(string.Empty);
					}
				}
				
				if(lastSelectedObjectInScroll[tab] != null && tab != arrowScroll){
					selectedElementTitle.SetText(Lang.getText(((GenericSlotButton)lastSelectedObjectInScroll[tab]).GetItem().GetComponent<ObjectGuiInfo>().objectName));
					((GenericSlotButton)lastSelectedObjectInScroll[tab]).SetSelected(true);
					lastSelectedItem = ((GenericSlotButton)lastSelectedObjectInScroll[tab]).GetItem();
					SetBookAccessDisable(false);
				}else{
					SetBookAccessDisable(true);
				}
				SoundPool.PlaySound("GUI_GenericTap", SoundPool.SoundType.GUI);
				tab.Show();
				tabSelector.SetPosition((int)(button.guiPosition.x),(int)(tabSelector.guiPosition.y));
				tabSelector.UpdateSGObject();
				lastScroll = tab;
				// Every tab opens scrolled back to its start.
				lastScroll.ResetScrollPosition();
			}
		};
	}
	
	/// <summary>
	/// The book button and its arrow mirror each other: pressing either highlights both, and
	/// releasing clears both. Only bookButton's click opens lastSelectedItem in the book.
	/// </summary>
	private void AddBookAction(){
		bookButton.OnTouchDownAction = delegate(SGEvent eventDown) {
			TutorialController.Instance.SetNoTutorial();
			
			bookButtonArrow.SetSelectable(true);
			bookButtonArrow.SetSelected(true);
			bookButton.SetSelectable(true);
			bookButton.SetSelected(true);
		};
		
		bookButton.OnTouchUpAction = delegate(SGEvent eventDown) {
			bookButtonArrow.SetSelectable(false);
			bookButtonArrow.SetSelected(false);
			bookButton.SetSelectable(false);
			bookButton.SetSelected(false);
		};
		
		bookButton.OnClickAction = delegate(SGEvent eventDown, SGEvent eventUp) {
			SoundPool.PlaySound("GUI_Madera", SoundPool.SoundType.GUI);
			ScreenControllerGUI.GetInstance().ShowBookItem(lastSelectedItem,backButton.guiPositions.position);
		};
		
		bookButtonArrow.OnTouchDownAction = delegate(SGEvent eventDown) {
			bookButtonArrow.SetSelectable(true);
			bookButtonArrow.SetSelected(true);
			bookButton.SetSelectable(true);
			bookButton.SetSelected(true);
		};
		
		bookButtonArrow.OnTouchUpAction = delegate(SGEvent eventDown) {
			bookButtonArrow.SetSelectable(false);
			bookButtonArrow.SetSelected(false);
			bookButton.SetSelectable(false);
			bookButton.SetSelected(false);
		};
		
	}
	
	/// <summary>
	/// The book is disabled whenever no item is current, as at the start of UpdateGUI.
	/// </summary>
	private void SetBookAccessDisable(Boolean disable){
		bookButton.SetDisabled(disable);
		bookButtonArrow.SetDisabled(disable);
	}

	private void UpdateMoney(){
		moneyLabel.SetText(gameController.getMoney());
	}
}
