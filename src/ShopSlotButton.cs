/*
 * One slot in the shop grid, showing an item's icon and price in one of three states. SetItem
 * stores the item object, caches its price from its Potion or Item component, wires the icon click
 * to itemSelectedAction, and redraws. UpdateSlot does all drawing: an empty slot is hidden and
 * made unshowable, and a filled slot gets icon textures, a cover and a price sign chosen by state.
 * SetState and Clear only redraw once properties.initialized is set, and Init redraws after base
 * initialisation.
 */
using System;
using UnityEngine;

public class ShopSlotButton : SGImage
{
    public enum STATE
    {
        /// <summary>
        /// Values run SOLD = 1, AVAIBLE = 2, LOCKED = 3.
        /// </summary>
        SOLD = 1,
        AVAIBLE,
        LOCKED
    }

    public bool specialShopButton;
    public Texture2D soldIcon;
    public Texture2D priceSignNormalTexture;
    public Texture2D priceSignDisabledTexture;
    public SGButton iconButton;
    public SGImage priceSign;
    public SGLabel priceLabel;
    public SGImage iconCover;
    [NonSerialized]
    public GameObject slotItemObject;
    /// <summary>
    /// Invoked with this slot when its icon is clicked.
    /// </summary>
    public Action<ShopSlotButton> itemSelectedAction;
    /// <summary>
    /// Invoked only through BuySpecial, which the buy panel calls for special items.
    /// </summary>
    public Action<ShopSlotButton> specialSelectedAction;
    /// <summary>
    /// Set only in SetItem; Clear and SetState leave it as it was.
    /// </summary>
    private int price;
    public STATE state = STATE.AVAIBLE;

    public int Price
    {
        get
        {
            return price;
        }
    }

	private void Awake ()
	{
		useGUILayout = false;
	}

    protected override void OnDestroy()
    {
        base.OnDestroy();
        soldIcon = null;
        priceSignNormalTexture = null;
        priceSignDisabledTexture = null;
        iconButton = null;
        priceSign = null;
        priceLabel = null;
        iconCover = null;
        slotItemObject = null;
        itemSelectedAction = null;
    }

    public override void Init()
    {
        base.Init();
        UpdateSlot();
    }

    public void UpdateSlot()
    {
        if (slotItemObject == null)
        {
            Hide();
            properties.canShow = false;
        }
        else
        {
            properties.canShow = true;
            priceLabel.SetText(price.ToString());
            ObjectGuiInfo objectInfoGUIComponent = slotItemObject.GetComponent<ObjectGuiInfo>();
            iconButton.SetImageTexture(objectInfoGUIComponent.shopIcon);
            iconButton.pressedTexture = objectInfoGUIComponent.shopIconPushed;
            iconButton.selectedTexture = objectInfoGUIComponent.shopIconPushed;
            iconButton.disabledTexture = objectInfoGUIComponent.shopIcon;
            // Only SOLD disables the icon; a LOCKED slot stays clickable under its cover.
            iconButton.SetDisabled(state == STATE.SOLD);
            switch (state)
            {
                // AVAIBLE removes the cover; LOCKED and SOLD both show a cover (the item's
                // disabled icon or soldIcon) and the disabled price sign.
                case STATE.AVAIBLE:
                    iconCover.Hide();
                    iconCover.properties.canShow = false;
                    priceSign.SetImageTexture(priceSignNormalTexture);
                    break;
                case STATE.LOCKED:
                    iconCover.properties.canShow = true;
                    iconCover.SetImageTexture(objectInfoGUIComponent.shopIconDisabled);
                    iconCover.Show();
                    priceSign.SetImageTexture(priceSignDisabledTexture);
                    break;
                case STATE.SOLD:
                    iconCover.properties.canShow = true;
                    iconCover.SetImageTexture(soldIcon);
                    iconCover.Show();
                    priceSign.SetImageTexture(priceSignDisabledTexture);
                    break;
            }
            Show();
        }
    }

    /// <summary>
    /// The item must carry either a Potion or an Item component, since the price is read from one
    /// of them. The price is fixed here and not re-read on redraw.
    /// </summary>
    public void SetItem(GameObject item)
    {
        slotItemObject = item;
        if (slotItemObject.GetComponent<Potion>() != null)
        {
            price = slotItemObject.GetComponent<Potion>().getPrice();
        }
        else
        {
            price = slotItemObject.GetComponent<Item>().getPrice();
        }
        iconButton.OnClickAction = delegate(SGEvent onUp, SGEvent onDown)
        {
            SoundPool.PlaySound("GUI_Madera", SoundPool.SoundType.GUI);
            itemSelectedAction(this);
        };
        UpdateSlot();
    }

    public void BuySpecial()
    {
        specialSelectedAction(this);
    }

    public void SetState(STATE newState)
    {
        state = newState;
        if (properties.initialized)
        {
            UpdateSlot();
        }
    }

    public void Clear()
    {
        // The price and state are kept; only the item is dropped, which hides the slot on redraw.
        slotItemObject = null;
        if (properties.initialized)
        {
            UpdateSlot();
        }
    }

    public bool IsEmpty()
    {
        return slotItemObject == null;
    }
}
