/*
 * Shows an item's preview icons in a slot and hides the slot when it is empty. Unlike the game
 * slot, SetItem redraws at once whatever the initialization state, and GetItem returns the stored
 * object.
 */
using UnityEngine;

public class GenericSlotButton : SGButton
{
	public enum SlotType
	{
		PREVIEW,
		GAME
	}
	
	public SlotType slotType;
	
	[System.NonSerialized]
	private GameObject slotItemObject;
	
	void Awake()
	{
		useGUILayout = false;
	}
	
	public override void Init()
	{
		if ( !properties.initialized )
			base.Init();
		
		UpdateSlot();
	}

    public void UpdateSlot()
	{
        if (slotItemObject != null)
        {
            properties.canShow = true;

            // Only PREVIEW sets textures, while a GAME slot still shows itself but keeps the
            // textures it already had.
            switch (slotType)
            {
                case SlotType.PREVIEW:
                    {
                        SetImageTexture(slotItemObject.GetComponent<ObjectGuiInfo>().previewIcon);
                        // Pressed and selected share the pushed preview icon, and selection is
                        // then re-applied only for a selected, selectable button.
                        pressedTexture = selectedTexture = slotItemObject.GetComponent<ObjectGuiInfo>().previewIconPushed;

                        if (selectable && selected)
                            SetSelected(true);
                    }
                    break;

                case SlotType.GAME:
                    break;
            }

            Show();
        }
        else
        {
            properties.canShow = false;
            Hide();
        }
    }

    
    /// <summary>
    /// Sets the item.
    /// </summary>
    /// <param name="item">Item.</param>
    public void SetItem( GameObject item )
	{
		slotItemObject = item;
		
		UpdateSlot();
	}
	
	/// <summary>
	/// Gets the item.
	/// </summary>
	/// <returns>The item.</returns>
	public GameObject GetItem()
	{
		return slotItemObject;
	}
}
