/*
 * Inventory list entry that shows an item's icon and localised name and hands the item back
 * through GetInventoryObject.
 */
using UnityEngine;

public class InventoryPotionButton : SGButton
{
	public GameObject itemObject;

    SGLabel nameLabel;
    SGImage imageIcon;

    SGImage dragImage;

    void Awake()
    {
        useGUILayout=false;
    }

    public void SetItem(GameObject item)
	{
		itemObject=item;
        // Children are looked up on every SetItem, and the icon is initialised before its texture
        // is set.
        imageIcon=FindChild<SGImage>("0_image_ItemImage");
        nameLabel=FindChild<SGLabel>("1_label_Name");

        imageIcon.Init();
        imageIcon.SetImageTexture(item.GetComponent<ObjectGuiInfo>().gameIcon);
        nameLabel.SetText(Lang.getText(item.GetComponent<ObjectGuiInfo>().name));
	}

    /// <summary>
    /// Needs an earlier SetItem, which is where imageIcon and nameLabel get assigned.
    /// </summary>
    public void Clear()
    {
        itemObject=null;

        imageIcon.SetImageTexture(null);
        nameLabel.SetText(string.Empty);
    }

	public GameObject GetInventoryObject()
	{
		return itemObject;
	}
}
