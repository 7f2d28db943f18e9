/*
 * Book entry button whose textures follow the item's availability: SetItem binds the item as
 * available, and UpdateItem switches between the book icon set and its disabled set.
 */
using UnityEngine;

public class ItemBook : SGButton
{
    public GameObject itemObject;
	bool itemAvaible;

    void Awake()
    {
        useGUILayout=false;
    }

    public void SetItem(GameObject item)
    {
        itemObject=item;
        UpdateItem(true);
    }

    public void UpdateItem(bool avaible)
    {
        itemAvaible=avaible;

        // With no item bound only the flag is stored and the textures stay as they were.
        if(itemObject!=null)
        {
	        if(itemAvaible)
		    {
                ObjectGuiInfo itemGraphics=itemObject.GetComponent<ObjectGuiInfo>();

			    SetImageTexture(itemGraphics.bookIcon);
                pressedTexture=itemGraphics.bookIconPushed;
                disabledTexture=itemGraphics.bookIconDisabled;
		    }
		    else
		    {
                ObjectGuiInfo itemGraphics=itemObject.GetComponent<ObjectGuiInfo>();

                SetImageTexture(itemGraphics.bookIconDisabled);
                pressedTexture=itemGraphics.bookIconDisabledPushed;
                // The disabled texture is the same in both branches, so only the normal and
                // pressed images depend on availability.
                disabledTexture=itemGraphics.bookIconDisabled;
		    }
        }
	}

	public bool IsAvaible()
	{
		return itemAvaible;
	}

	public GameObject GetItemObject()
	{
		return itemObject;
	}
}
