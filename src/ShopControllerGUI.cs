using UnityEngine;

/******************************************************
 * controller Class for the Shop GUI
 * 
 ********************************************************/
public class ShopControllerGUI : MonoBehaviour, IShop3DListener, IPathListener
{

    /***
     * Public constant Field which indicates 
     * the shop GUI controller must be in armor selection mode, that means,
     * the GUI elements must return to the armor selection mode after
     * the end/close of the shop
     * */
    public const int ARMORSELECTIONMODE = 0;
    /***
    * Public constant Field which indicates 
    * the shop GUI controller must be in main menu mode, that means,
    * the GUI elements must return to the main menu mode after
    * the end/close of the shop
    * */
    public const int MENUMODE = 1;
    /***
     * Public Field which indicates the GameObject 
     * that must be activate when the shop GUI is 
     * shown/opened
     * */
    public GameObject shopGORoot3D;
    /***
     * Public Field which indicates the component
     * that handles the (main) 3D/world 
     * representation of the shop
     * */
    public ShoppingController shopController3D;
    /***
     * Public Field which indicates the component
     * that handles the special position of the Shop Selection
     * when the pertinent GUI must be slide from the left to the right 
     * */
    [SerializeField]
    public SGObject.GuiPositions sandwichInitPos;
    /***
     * Public Field which indicates the component
     * that handles the special position of the Shop Selection
     * when the pertinent GUI must be slide from the right to the left
     * */
	[SerializeField]
	public SGObject.GuiPositions sandwichEndPos;
	/***
	 * Public Field which indicates the component
	 * that handles the special position where the pertinent GUI that
	 * indicates the "locked item" message must be placed when this
     * GUI must be slide from the left to the right 
	 * */
    [SerializeField]
    public SGObject.GuiPositions lockedMessageInitPos;
	/***
	 * Public Field which indicates the component
	 * that handles the special position where the pertinent GUI that
	 * indicates the "locked item" message must be placed when this
     * GUI must be slide from the right to the left
	 * */
    [SerializeField]
    public SGObject.GuiPositions lockedMessageEndPos;

    // shop, selected by the user in the shopping controller GUI
    private Shop.TYPE currentShop = Shop.TYPE.NONE;

    /***
     * Private checker Field which indicates if the shop GUI controller has been
     * initialized
     * */
    private bool initialized = false;
    /***
     * Public Field which indicates the box located 
     * inside the list of menus, and which has the 
     * transparent background
     * */
    public SGSelectionBox menuBox;
    /***
     * Public Field which indicates the Shop PorionShop selection button
     * */
    public SGButton potionShopButton;
    /***
     * Public Field which indicates the Shop ArrowShop selection button
     * */
    public SGButton arrowShopButton;
    /***
     * Public Field which indicates the Shop BracerShop selection button
     * */
    public SGButton bracerShopButton;
    /***
     * Public Field which indicates the Shop BowsShop selection button
     * */
    public SGButton bowsShopButton;
    /***
     * Private Field which indicates the animation indicator
     * for the menu left panel appearance
     * */
    SGMoveAnimation showMenuPanelAnimation;
    /***
     * Private Field which indicates the animation indicator
     * for the menu left panel hidden
     * */
    SGMoveAnimation hideMenuPanelAnimation;

    // visual controller
    /***
     * Public Field which indicates the purchases panel
     * */
    public SGImage shopGuiBox;
    /***
     * Public Field which indicates the "back" button of the shop
     * */
    public SGButton backButton;
    /***
     * Public Field which indicates the money button of the shop
     * */
    public SGButton moneyButton;
    /***
     * Public Field which indicates the money update label of the shop
     * */
    public SGLabel moneyLabel;
    /***
     * Public Field which indicates the indicator 
     * of the panel where the items of the shop are listed
     * */
    public SGObject itemsPanel;
    /// <summary>
    /// Show and hide animations of the items panel, both taken from itemsPanel in Init(). Every
    /// handler that plays them assumes Init() has already run.
    /// </summary>
    SGMoveAnimation showItemsPanelAnimation;
    SGMoveAnimation hideItemsPanelAnimation;
    /***
     * Public Field which indicates the buy panel of the shop
     * */
    public ShopBuyPanel buyPanel;
    /***
     * Public Field which indicates the list of scroll that
     * has the list of the items of the shop
     * */
    public SGScroll[] scrollsTransformArray;
    /***
     * Public Field which indicates the shops
     * */
    public Shop[] shopArray;

    /// <summary>
    /// Set by no code in this class. Kept public so other components can read or set it.
    /// </summary>
    public bool isSliding;
    /// <summary>
    /// Guards the money button against repeat presses while the store is opening. It is cleared
    /// only by ShowBankPanel or CantShowPanel, so the button stays dead if the store never raises
    /// either event.
    /// </summary>
    bool bankButtonPushed = false;

    /***
     * Awake method
     * 
     * */
    void Awake()
    {
        useGUILayout = false;
    }/*Fin del método Awake()*/

    /***
     * Init method of the component
     * */
    public void Init()
    {
        // Init may be called more than once. The guard keeps the delegates and animation lookups
        // from being assigned again on later calls.
        if (!initialized)
        {

            buyPanel.SetControllerGUI(this);
            buyPanel.SetController3D(shopController3D);

            // The casts assume that the "showM" and "hideM" animations on itemsPanel are
            // SGMoveAnimation. Any other type throws InvalidCastException here.
            showItemsPanelAnimation = (SGMoveAnimation)SGAnimation.GetAnimation(itemsPanel.gameObject, "showM");
            hideItemsPanelAnimation = (SGMoveAnimation)SGAnimation.GetAnimation(itemsPanel.gameObject, "hideM");


            // The menu, back and money buttons are locked in NotifyShopChange. This callback is
            // the only place in this class that unlocks them, so the show animation must always
            // play to its end after a shop change.
            showItemsPanelAnimation.endAnimationAction = delegate { menuBox.SetLocked(false); backButton.SetDisabled(false); moneyButton.SetDisabled(false); };
            // NotifyInitShop clears this callback and NotifyEndShop replaces it. After the first
            // open, a shop change therefore runs whatever NotifyEndShop last set, not
            // UpdateElementsList.
            hideItemsPanelAnimation.endAnimationAction = delegate { UpdateElementsList(); };

            moneyButton.OnClickAction  = delegate(SGEvent eventDown, SGEvent eventUp) 
			{ if (!menuBox.IsLocked() && !bankButtonPushed) {
					bankButtonPushed = true;
					// The 3D preview of the buy panel is turned off while the bank panel is up.
					// The close callback in ShowBankPanel turns it back on.
					buyPanel.Set3DElementActive (false);
					TutorialController.Instance.SetNoTutorial();
                    SoundPool.PlaySound("GUI_CoinsPackBuyed", SoundPool.SoundType.GUI);
					// Subscribe before StoreOpening(). If the store raises its event
					// synchronously, a handler added afterwards would miss it.
					SkullStore.OnSuccesfulInit += ShowBankPanel;
					// Both handlers unsubscribe both events. Whichever event fires first ends the
					// pending request.
					SkullStore.OnFailedInit += CantShowPanel;
					SkullStore.Instance.StoreOpening();
			}};

            showMenuPanelAnimation = (SGMoveAnimation)SGAnimation.GetAnimation(menuBox.gameObject, "showM");
            hideMenuPanelAnimation = (SGMoveAnimation)SGAnimation.GetAnimation(menuBox.gameObject, "hideM");

            // init the initial menu selection
            potionShopButton.OnSelectedAction = delegate
            {
                NotifyShopChange(potionShopButton);
            };
            arrowShopButton.OnSelectedAction = delegate
            {
                NotifyShopChange(arrowShopButton);
            };
            bracerShopButton.OnSelectedAction = delegate
            {
                NotifyShopChange(bracerShopButton);
            };
            bowsShopButton.OnSelectedAction = delegate
            {
                NotifyShopChange(bowsShopButton);
            };

            initialized = true;
        }
    }/*Fin del método Init()*/

    /// <summary>
    /// Called once the store has started. It opens the bank panel at the back button's position.
    /// When the panel closes, the buy panel is refreshed if it is showing and the coin label is
    /// updated.
    /// </summary>
    void ShowBankPanel() {
		ScreenControllerGUI.GetInstance().ShowBankPanel(delegate{
			if (buyPanel.isBuyPanelShowed) {
				buyPanel.Set3DElementActive (true);
				buyPanel.UpdateBuyPanel();
			}
			
			UpdateMoney ();
		}, backButton.guiPositions.position);
		// The flag is cleared once the panel has been requested, not when it closes. The money
		// button can be used again straight away.
		bankButtonPushed = false;

		SkullStore.OnSuccesfulInit -= ShowBankPanel;
		SkullStore.OnFailedInit -= CantShowPanel;
	}

	/// <summary>
	/// Called when the store fails to start. It clears the pending state and turns the buy panel
	/// preview back on if that panel is showing, so the next money-button press tries again.
	/// </summary>
	void CantShowPanel() {
		bankButtonPushed = false;
		if (buyPanel.isBuyPanelShowed) {
			buyPanel.Set3DElementActive (true);
		}

		SkullStore.OnSuccesfulInit -= ShowBankPanel;
		SkullStore.OnFailedInit -= CantShowPanel;
    }
    /***
     * Method which show the GUI of the shop
     * */
    public void Show()
    {
        shopGORoot3D.SetActive(true);
        // Requires an SGImage on this same GameObject.
        GetComponent<SGImage>().Show();
    }/*Fin del método Show()*/

    /***
     * Method which hide the GUI of the shop
     * */
    public void Hide()
    {
        shopGORoot3D.SetActive(false);
        GetComponent<SGImage>().Hide();
    }/*Fin del método Hide()*/


    /***
     * Method which update the GUI of the shop,
     * with the layout/options indicated by parameter
     * @param mode : mode or layout to update the GUI
     * @return void
     * */
    public void UpdateGUI(int mode)
    {
        // The back handler is rebuilt on every UpdateGUI call so that it captures this call's
        // mode. ARMORSELECTIONMODE returns to armour selection; any other value returns to the
        // main menu.
        backButton.OnClickAction = delegate(SGEvent onUp, SGEvent onDown)
        {
            if (!menuBox.IsLocked())
            {
                SoundPool.PlaySound("GUI_Back", SoundPool.SoundType.GUI);
                NotifyEndShop(mode);
            }
        };

        // Clear the selection first. NotifyInitShop then selects the potion button.
        menuBox.SetSelected(null);

        NotifyInitShop();

        hideMenuPanelAnimation.PrepareAnimation();

        buyPanel.PreparePanel();

        UpdateMoney();
    }/*Fin del método UpdateGUI()*/

    /***
     * Method which updates the items (list of) of the shop
     * @return void
     * 
     * */
    private void UpdateElementsList()
    {
    }/*Fin del método UpdateElementsList()*/

    /***
     * Method which updates the items of the shop
     * -> because an item has been bought
     * @return void
     * 
     * */
    public void NotifyInitBoughtItem()
    {
        // Called after a purchase. Only the coin label changes here.
        UpdateMoney();
    }/*Fin del método NotifyInitBoughtItem()*/

    /***
     * Notification method which IS CALLED
     * BY the buy panel of the shop, when the user
     * has clicked in the panel, and the panel is going
     * to hide itself, 
     * @return void
     * 
     * */
    public void NotifyHideBuyPanel()
    {
    }/*Fin del método NotifyHideBuyPanel()*/

    /***
     * Method which show the money of the user
     * in the GUI
     * @return void
     * */
    private void UpdateMoney()
    {
        moneyLabel.SetText(GameController.GetInstance().getMoney());
    }

    /***
     * Notification method of the IPathListener
     * interface which indicates that the paths starts
     * */
    public void InitPath()
    {
    }/*Fin del método InitPath()*/

    /***
     * Notification method of the IPathListener
     * interface which indicates that the left path/ the left shops
     * are going to be appearing
     * */
    public void EndLeftPathReached()
    {
        // Both path ends reveal the items panel in the same way. Which side was reached makes no
        // difference here.
        showItemsPanelAnimation.PrepareAnimation();
        showItemsPanelAnimation.PlayAnimation();
    }/*Fin del método EndLeftPathReached()*/
    /***
     * Notification method of the IPathListener
     * interface which indicates that the right path/ the right shops
     * are going to be appearing
     * */
    public void EndRightPathReached()
    {
        showItemsPanelAnimation.PrepareAnimation();
        showItemsPanelAnimation.PlayAnimation();
    }/*Fin del método EndRightPathReached()*/
    /***
     * Method which updates (internally) the shop which is
     * being selected by the user in the GUI
     * @param shopType : type of the shop that is selected
     * @return void
     * */
    public void SetSelectedMenu(Shop.TYPE shopType)
    {
        // Stored before the button lookup. NotifyShopChange compares against this value to skip
        // re-selecting the same shop.
        currentShop = shopType;

        SGButton menuSelectedButton = null;

        // For NONE, or any other value, the button stays null and the menu selection is cleared.
        switch (shopType)
        {
            case Shop.TYPE.POTION_SHOP:
                menuSelectedButton = potionShopButton;
                break;
            case Shop.TYPE.ARROW_SHOP:
                menuSelectedButton = arrowShopButton;
                break;
            case Shop.TYPE.BRACER_SHOP:
                menuSelectedButton = bracerShopButton;
                break;
            case Shop.TYPE.BOW_SHOP:
                menuSelectedButton = bowsShopButton;
                break;
        }

        SetSelectedMenu(menuSelectedButton);
        DisableScrolls();
        // The enum value is used as the index. scrollsTransformArray must be ordered by Shop.TYPE,
        // and NONE would index out of range if its value is past the end.
        EnableScroll((int)shopType);

    }/*Fin del método SetSelectedMenu()*/
    /***
     * Method which hide all the scroll list of the
     * items of the shop
     * @return void
     * */
    private void DisableScrolls()
    {
        foreach (SGScroll currentScroll in scrollsTransformArray)
        {
            currentScroll.Hide();
        }
    }/*Fin del método DisableScrolls()*/
    /***
     * Method which show one concrete scroll list of the
     * items of the shop
     * @param scrollIndex : index/scroll to show
     * @return void
     * */
    private void EnableScroll(int scrollIndex)
    {
        scrollsTransformArray[scrollIndex].Show();
        scrollsTransformArray[scrollIndex].ResetScrollPosition();
        
    }/*Fin del método EnableScroll()*/
    /***
     * Method which updates (internally) the shop item 
     * that is being selected by the user in the GUI
     * @param shopSlotButton : item of the shop that is selected
     * @return void
     * */
    public void SetSelectedItem(ShopSlotButton shopSlotButton)
    {
        // A locked slot shows the default locked message and never opens the buy panel.
        if (shopSlotButton.state == ShopSlotButton.STATE.LOCKED)
        {
            ScreenControllerGUI.GetInstance().ShowMessagePanel(null, Lang.getTextArray("SHOP_ITEM_LOCKED_MESSAGE_DEFAULT"));
        }
        else
        {
            // The second argument is true for ordinary slots and false for special shop slots.
            buyPanel.ShowBuyPanel(shopSlotButton, !shopSlotButton.specialShopButton);
        }
    }/*Fin del método SetSelectedItem()*/

    /***
    * Method which updates (internally) the locked shop item 
    * that is being selected by the user in the GUI
    * we can't show item
    * 
    * @return void
    * */
    public void SetSelectedLockedItem(string message)
    {
		// The message slides from lockedMessageInitPos to lockedMessageEndPos. 0.1f is passed as
		// the last argument.
		ScreenControllerGUI.GetInstance().ShowMessagePanel(null, new string[] {message}, lockedMessageInitPos.position, lockedMessageEndPos.position, 0.1f);
    }/*Fin del método SetSelectedLockedItem()*/

    /***
     * Method which sets/selects/chooses concrete shop button
     * of the shop list (itemsSHopNumber3)
     * @param menuButton : button to select as current one
     * @return void
     * */
    public void SetSelectedMenu(SGButton menuButton)
    {
        menuBox.SetSelected(menuButton);
    } /*Fin del método SetSelectedMenu()*/

    /***
     * Notification method which ARE CALLED,
     * BY this GUI, and which indicates that the shop
     * GUI is being initialized
     * */
    public void NotifyInitShop()
    {
        // whatever shop is investigating, the current shop is none
        currentShop = Shop.TYPE.NONE;

        // Listeners are registered on every open. NotifyEndShop removes them, so open and close
        // must stay paired.
        ShoppingController.AddListener(this);
        PathMover.AddListener(this);

        shopController3D.Init();

        hideMenuPanelAnimation.PrepareAnimation();

        showMenuPanelAnimation.PrepareAnimation();
        showMenuPanelAnimation.PlayAnimation();

        // Clears any end-of-shop callback left by an earlier close, so opening again does not send
        // the menu back out.
        hideItemsPanelAnimation.endAnimationAction = null;
        showItemsPanelAnimation.PrepareAnimation();

        foreach (Shop currentShop in shopArray)
        {
            currentShop.Init();
        }

        // Always opens on the potion shop. currentShop was just set to NONE, so a later press of
        // the potion button still counts as a change.
        SetSelectedMenu(Shop.TYPE.POTION_SHOP);
		SkullFlurry.LogEnterMarketTo ("Potion");

		showItemsPanelAnimation.PrepareAnimation();
		showItemsPanelAnimation.PlayAnimation();
    }/*Fin del método NotifyInitShop()*/

    /***
     * Notification method which ARE CALLED,
     * BY this GUI, and which indicates that the shop
     * GUI is being closed
     * */
    public void NotifyEndShop(int mode)
    {
        // Order matters. The preview and buy panel are reset and listeners removed before the hide
        // animations start, so no path event replays the items panel.
        buyPanel.Set3DElementActive(false);
        buyPanel.PreparePanel();
        shopController3D.End();
        ShoppingController.RemoveListener(this);
        PathMover.RemoveListener(this);

        hideMenuPanelAnimation.endAnimationAction = null;
        hideMenuPanelAnimation.PlayAnimation();

        // The menu state and each Shop.End() run only when the items panel has finished hiding, so
        // the screen swaps after the slide-out.
        hideItemsPanelAnimation.endAnimationAction = delegate
        {
			if (mode == ARMORSELECTIONMODE) {
				ScreenControllerGUI.GetInstance ().UpdateMenuState (ScreenControllerGUI.State.ARMORSELECTION);
			} else {
				ScreenControllerGUI.GetInstance().UpdateMenuState(ScreenControllerGUI.State.MAINMENU);
			}

            foreach (Shop currentShop in shopArray)
            {
                currentShop.End();
            }

        };

        hideItemsPanelAnimation.PlayAnimation();
    }/*Fin del método NotifyEndShop()*/

    /***
     * Notification method which ARE CALLED,
     * BY the GUI, and which indicates that the 
     * selected shop (potion, arrow, bracer or bow) 
     * is going to change (in the GUI and the more high levels)
     * */
    public void NotifyShopChange(SGButton shopSelectedButton)
    {

        // Defaults to potion when the button matches none of the four shop buttons.
        Shop.TYPE shopType = Shop.TYPE.POTION_SHOP;

        if (shopSelectedButton == potionShopButton)
        {
            shopType = Shop.TYPE.POTION_SHOP;
        }
        else if (shopSelectedButton == arrowShopButton)
        {
            shopType = Shop.TYPE.ARROW_SHOP;
        }
        else if (shopSelectedButton == bracerShopButton)
        {
            shopType = Shop.TYPE.BRACER_SHOP;
        }
        else if (shopSelectedButton == bowsShopButton)
        {
            shopType = Shop.TYPE.BOW_SHOP;
        }

        // Pressing the shop that is already open does nothing: no sound, no slide, no lock.
        if (currentShop != shopType)
        {
			switch (shopType) {
				case Shop.TYPE.ARROW_SHOP:
					SkullFlurry.LogEnterMarketTo ("Arrow");
					break;
				case Shop.TYPE.BRACER_SHOP:
					SkullFlurry.LogEnterMarketTo ("Bracer");
					break;
				case Shop.TYPE.POTION_SHOP:
					SkullFlurry.LogEnterMarketTo ("Potion");
					break;
				case Shop.TYPE.BOW_SHOP:
					SkullFlurry.LogEnterMarketTo ("Bow");
					break;
			}
			
            SoundPool.PlaySound("GUI_Madera", SoundPool.SoundType.GUI);
            SoundPool.PlaySound("GUI_Slide_Tiendas", SoundPool.SoundType.GUI);

            currentShop = shopType;
            // Relies on the Shop.TYPE value matching the shop index that shopController3D expects.
            shopController3D.GoToShop((int)shopType);

            

            hideItemsPanelAnimation.PrepareAnimation();
            hideItemsPanelAnimation.PlayAnimation();

            // Input stays locked until the 3D move reaches a path end and the items show animation
            // completes.
            menuBox.SetLocked(true);
            backButton.SetDisabled(true);
            moneyButton.SetDisabled(true);
        }
    }/*Fin del método NotifyShopChange()*/

}
