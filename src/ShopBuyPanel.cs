/*
 * Runs the purchase dialog for one shop slot. ShowBuyPanel takes the ShopSlotButton, fills in
 * name, description and price, and slides the panel in; when the slide ends, a 3D preview of the
 * item is built. Potions get a quantity stepper whose held plus and minus buttons repeat faster
 * the longer they are held, while other items are bought singly. The buy button sends the purchase
 * to GameController by kind (potion, special through the slot's own callback, or ordinary item),
 * logs it, then hides the panel. Cancel logs and hides, and every hide tells controllerGUI when
 * the slide-out ends. So controllerGUI and controller3D must be set before ShowBuyPanel or any
 * button is used.
 */
using System;
using System.Collections;
using UnityEngine;

public class ShopBuyPanel : SGButton
{
    [NonSerialized]
    public ShopControllerGUI controllerGUI;
    [NonSerialized]
    public ShoppingController controller3D;
    public SGLabel buyPanelObjectName;
    public SGLabel buyPanelObjectPrice;
    public SGScroll buyPanelObjectDescriptionScroll;
    public SGLabel buyPanelObjectDescription;
    public SGButton buyButton;
    public SGButton cancelButton;
    public SGLabel quantityLabel;
    public SGButton plusButton;
    public SGButton lessButton;
    [NonSerialized]
    public bool isBuyPanelShowed;
    private SGMoveAnimation showBuyPanelAnimation;
    private SGMoveAnimation hideBuyPanelAnimation;
    /// <summary>
    /// Price text colour when finalPrize exceeds the player's money; enoughMoneyColor is used
    /// otherwise.
    /// </summary>
    private Color notEnoughMoneyColor = new Color(0.38039216f, 0f, 0f, 1f);
    private Color enoughMoneyColor = new Color(1f, 0.78039217f, 0f, 1f);
    private GameObject bookElementModel;
    private GameObject bookElement3DBox;
    public GameObject selectedObjectToBuy;
    private ShopSlotButton selectedShopButton;
    /// <summary>
    /// Only meaningful for potions; ShowBuyPanel resets it to 1 for each potion and plus and less
    /// keep it at 1 or more.
    /// </summary>
    private int itemQuantity;
    /// <summary>
    /// Total charged by the buy button, recomputed by UpdatePrice as unit price times itemQuantity
    /// for potions, or the plain item price for others.
    /// </summary>
    private int finalPrize;
    /// <summary>
    /// True while plus or minus is held; the repeat coroutines loop as long as it stays true.
    /// </summary>
    private bool updatingValues;
    public float updatingValuesTime;
    /// <summary>
    /// With these defaults the repeat delay goes 0.12, 0.105, 0.09 and so on, reaching the 0.03
    /// floor after six steps and staying there.
    /// </summary>
    public float updatingValuesInitTime = 0.12f;
    public float updatingValuesTimeStep = 0.015f;
    public float updatingValuesTimeMin = 0.03f;

    public override void Init()
    {
        if (!properties.initialized)
        {
            itemQuantity = 1;
            showBuyPanelAnimation = (SGMoveAnimation)SGAnimation.GetAnimation(gameObject, "showM");
            // The 3D preview is only built once the slide-in finishes, and isBuyPanelShowed turns
            // true at the same moment.
            showBuyPanelAnimation.endAnimationAction =  delegate
            {
                Show3DElement();
                isBuyPanelShowed = true;
            };

            hideBuyPanelAnimation = (SGMoveAnimation)SGAnimation.GetAnimation(gameObject, "hideM");
            

            cancelButton.OnClickAction = delegate (SGEvent eventDown, SGEvent eventUp)
                {
                    SoundPool.PlaySound("GUI_Cancelar", SoundPool.SoundType.GUI);
                    // Builds the analytics key: potions get "POTION_", arrows get "ARROW_", and
                    // other items use the bare type. Special items pass false so the character
                    // animation is not undone on hide.
                    string type = string.Empty;
                    bool animation = true;
                    Potion potion = selectedObjectToBuy.GetComponent<Potion>();
                    if (potion != null)
                    {
                        type = "POTION_" + potion.type.ToString();
                    }
                    else
                    {
                        // Anything without a Potion component is assumed to carry an Item
                        // component here.
                        Item item = selectedObjectToBuy.GetComponent<Item>();
                        type = item.type.ToString();
                        if (item.globalType == Item.GLOBAL_TYPE.ARROW)
                        {
                            type = "ARROW_" + type;
                        }
                        else if (item.globalType == Item.GLOBAL_TYPE.SPECIAL)
                        {
                            animation = false;
                        }
                    }
                    SkullFlurry.LogBuyItem(type, "Cancel");
                    HideBuyPanel(0f, animation);
                };
            quantityLabel.SetText(this.itemQuantity);
            // Each press restarts the delay at its initial value. The do-while loop applies one
            // step at once, even for a quick tap.
            plusButton.OnTouchDownAction = delegate(SGEvent eventDown)
            {
                this.updatingValues = true;
                this.updatingValuesTime = this.updatingValuesInitTime;
                StartCoroutine(this.plusButtonCoroutine());
            };
            lessButton.OnTouchDownAction = delegate(SGEvent eventDown)
            {
                this.updatingValues = true;
                this.updatingValuesTime = this.updatingValuesInitTime;
                StartCoroutine(this.lessButtonCoroutine());
            };
            // One release handler serves both buttons; clearing the flag ends the running
            // coroutine after its current wait.
            plusButton.OnTouchUpAction = (lessButton.OnTouchUpAction = delegate(SGEvent eventUp)
            {
                updatingValues = false;
            });
            buyButton.OnClickAction = delegate (SGEvent onDown, SGEvent onUp)
            {
                // The price is fixed before the purchase call changes the player's money.
                int n = finalPrize; 
                if (selectedObjectToBuy.GetComponent<Potion>() != null)
                {
                    Potion potion = selectedObjectToBuy.GetComponent<Potion>();
                    GameController.GetInstance().BuyPotion(potion.type, itemQuantity, n);
                    SkullFlurry.LogBuyItem("POTION_" + potion.type.ToString(), "Success");
                    GameController.GetInstance().CallPersist();
                }
                else
                {
                    Item item = selectedObjectToBuy.GetComponent<Item>();
                    if (item.globalType == Item.GLOBAL_TYPE.SPECIAL)
                    {
                        // Special items go to the slot's specialSelectedAction; this branch
                        // neither persists nor marks the slot SOLD.
                        selectedShopButton.BuySpecial();
                        SkullFlurry.LogBuyItem(item.type.ToString(), "Success");
                    }
                    else 
                    {
                        GameController.GetInstance().BuyItem(item.type, item.globalType, n);
                        if (selectedObjectToBuy.GetComponent<Arrow>() != null)
                        {
                            SkullFlurry.LogBuyItem("ARROW_" + item.type.ToString(), "Success");
                        }
                        else
                        {
                            SkullFlurry.LogBuyItem(item.type.ToString(), "Success");
                        }
                        // A newly bought bracer or bow is made the default for its kind before the
                        // state is persisted.
                        if (selectedObjectToBuy.GetComponent<Bracer>())
                        {
                            GameController.GetInstance().setBracerDefault(item.type);
                        }
                        else if (selectedObjectToBuy.GetComponent<Bow>())
                        {
                            GameController.GetInstance().setBowDefault(item.type);
                        }
                        GameController.GetInstance().CallPersist();
                        selectedShopButton.SetState(ShopSlotButton.STATE.SOLD);
                    }
                }
                controllerGUI.NotifyInitBoughtItem();
                SoundPool.PlaySound("GUI_Aceptar", SoundPool.SoundType.GUI);
                // The 0.2 delay is passed to the hide animation's delayTime.
                HideBuyPanel(0.2f, true);
            };
            isBuyPanelShowed = false;
            base.Init();
        }
    }

    public void SetControllerGUI(ShopControllerGUI shopControllerGUI)
    {
        controllerGUI = shopControllerGUI;
    }

    public void SetController3D(ShoppingController shopController3D)
    {
        controller3D = shopController3D;
    }

    private void Awake()
    {
        useGUILayout = false;
    }

    /// <summary>
    /// Shows the panel and prepares the slide-in without playing it.
    /// </summary>
    public void PreparePanel()
    {
        Show();
        showBuyPanelAnimation.PrepareAnimation();
    }

    /// <summary>
    /// UpdateBuyPanel runs before the slide-in so the price, colour and buy button state are
    /// correct as the panel appears. The scroll is reset after the new description is set.
    /// </summary>
    public void ShowBuyPanel(ShopSlotButton slotButton, bool showArms)
    {
        selectedObjectToBuy = slotButton.slotItemObject;
        selectedShopButton = slotButton;
        // Non-potions hide the stepper and leave itemQuantity as it was; UpdatePrice ignores it
        // for them.
        if (selectedObjectToBuy.GetComponent<Potion>() == null)
        {
            quantityLabel.Hide();
            lessButton.Hide();
            plusButton.Hide();
        }
        else
        {
            quantityLabel.Show();
            lessButton.Show();
            plusButton.Show();
            itemQuantity = 1;
            quantityLabel.SetText(itemQuantity);
        }
        UpdateBuyPanel();
        showBuyPanelAnimation.PrepareAnimation();
        buyPanelObjectDescriptionScroll.ResetScrollPosition();
        buyPanelObjectDescriptionScroll.UpdateScrollList();
        showBuyPanelAnimation.PlayAnimation();
        if (showArms)
        {
            controller3D.SetCharacterAnimation(slotButton.slotItemObject);
        }
    }

    /// <summary>
    /// The end action is replaced on every call. The 3D preview is deactivated at once, not
    /// destroyed; the next Show3DElement destroys it.
    /// </summary>
    public void HideBuyPanel(float delay, bool hideArms)
    {
        hideBuyPanelAnimation.delayTime = delay;
        hideBuyPanelAnimation.endAnimationAction = delegate
        {
            isBuyPanelShowed = false;
            controllerGUI.NotifyHideBuyPanel();
        };

        hideBuyPanelAnimation.PrepareAnimation();
        hideBuyPanelAnimation.PlayAnimation();
        
        if (hideArms)
        {
            controller3D.QuitCharacterAnimation(selectedObjectToBuy);
        }
        
        Set3DElementActive(false);
    }
    
    public void Set3DElementActive(bool active)
    {
        if (bookElement3DBox != null)
        {
            bookElement3DBox.SetActive(active);
        }
    }

    public void UpdateBuyPanel()
    {
        UpdatePrice();
        ObjectGuiInfo objectInfoGUIComponent = selectedObjectToBuy.GetComponent<ObjectGuiInfo>();
        buyPanelObjectName.SetText(Lang.getText(objectInfoGUIComponent.shopObjectName));
        buyPanelObjectDescription.SetText(Lang.getText(objectInfoGUIComponent.shopObjectDescription));
    }

    /// <summary>
    /// Example: a potion priced 30 with quantity 3 gives 90; with 80 money the price turns dark red
    /// and buy is disabled. With enough money, buy is still disabled once the player holds 99 or
    /// more of that potion.
    /// </summary>
    private void UpdatePrice()
    {
        if (selectedObjectToBuy.GetComponent<Potion>() != null)
        {
            finalPrize = selectedObjectToBuy.GetComponent<Potion>().getPrice()*itemQuantity;
        }
        else
        {
            finalPrize = selectedObjectToBuy.GetComponent<Item>().getPrice();
        }

        if (finalPrize > GameController.GetInstance().getMoney())
        {
            buyPanelObjectPrice.SetColor(notEnoughMoneyColor);
            buyButton.SetDisabled(true);
        }
        else
        {
            buyPanelObjectPrice.SetColor(enoughMoneyColor);
            if (selectedObjectToBuy.GetComponent<Potion>() != null && GetPotionCount() >= 99)
            {
                buyButton.SetDisabled(true);
            }
            else
            {
                buyButton.SetDisabled(false);
            }
        }
        buyPanelObjectPrice.SetText(finalPrize);
    }

    /// <summary>
    /// Any previous preview box is destroyed first, so only one exists. The prefab differs on iPad,
    /// and the model is picked by VisorElement3D for the selected object. If no model comes back,
    /// the empty box is still activated.
    /// </summary>
    private void Show3DElement()
    {
        if (bookElement3DBox != null)
        {
            Destroy(bookElement3DBox);
        }
        if (Device.IsIPad)
        {
            bookElement3DBox = (GameObject)Instantiate((GameObject)Resources.Load("Prefabs/GUI/3DGUI/3DShopIPad"));
        }
        else
        {
            bookElement3DBox = (GameObject)Instantiate((GameObject)Resources.Load("Prefabs/GUI/3DGUI/3DShop"));
        }
        bookElementModel = bookElement3DBox.GetComponent<VisorElement3D>().GetModel(selectedObjectToBuy);
        if (bookElementModel != null)
        {
            bookElementModel.AddComponent<MoveObject>();
            bookElementModel.transform.parent = bookElement3DBox.transform;
            // Turns the model 180 degrees around the vertical axis to face the camera.
            bookElementModel.transform.Rotate(Vector3.up, 180f);
        }
        bookElement3DBox.SetActive(true);
    }

    private int GetItemPrize()
    {
        if (selectedObjectToBuy.GetComponent<Potion>() != null)
        {
            return selectedObjectToBuy.GetComponent<Potion>().getPrice();
        }
        return selectedObjectToBuy.GetComponent<Item>().getPrice();
    }

    private int GetPotionCount()
    {
        return GameController.GetInstance().getPotionQuantity(selectedObjectToBuy.GetComponent<Potion>().type);
    }

    private void plus()
    {
        // The cap is the smaller of the room left under 99 held potions and what the money
        // affords; the integer division runs before the float cast. Example: money 100, price 30,
        // 97 held → min(2, 3) = 2, so quantity can reach 2 and no higher. Max(1, …) keeps the cap
        // at least 1.
        this.itemQuantity = Mathf.Min(Mathf.Max(1, Mathf.Min(99 - this.GetPotionCount(), Mathf.FloorToInt((float)(GameController.GetInstance().getMoney() / this.GetItemPrize())))), this.itemQuantity + 1);
        this.quantityLabel.SetText(this.itemQuantity);
        this.UpdatePrice();
    }

    private void less()
    {
        // Quantity never drops below 1.
        this.itemQuantity--;
        if (this.itemQuantity < 1)
        {
            this.itemQuantity = 1;
        }
        this.quantityLabel.SetText(this.itemQuantity);
        this.UpdatePrice();
    }
    
    private IEnumerator plusButtonCoroutine()
    {
        do
        {
            plus();
            // Waits the current repeat delay, then shortens it by one step, clamped between the
            // minimum and the initial time.
            yield return StartCoroutine(SGTime.WaitForSecondsClamped(updatingValuesTime));
            updatingValuesTime = Mathf.Clamp(updatingValuesTime - updatingValuesTimeStep, updatingValuesTimeMin, updatingValuesInitTime);
        }
        while (updatingValues);
    }

    private IEnumerator lessButtonCoroutine()
    {
        do
        {
            less();
            yield return StartCoroutine(SGTime.WaitForSecondsClamped(updatingValuesTime));
            updatingValuesTime = Mathf.Clamp(updatingValuesTime - updatingValuesTimeStep, updatingValuesTimeMin, updatingValuesInitTime);
        }
        while (updatingValues);
    }
}
