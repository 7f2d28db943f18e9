/*
 * Shop list button that holds an Item and shows its localised name; SetItem returns the button so
 * calls can be chained.
 */
using UnityEngine;

public class ItemShop : SGButton
{

    Item item;

    SGLabel nameLabel;


    void Awake()
    {
        useGUILayout=false;
    }

    public ItemShop SetItem(Item item)
	{
        this.item=item;

        if(nameLabel==null)
        {
            nameLabel=FindChild<SGLabel>("0_label_Name");
        }

        nameLabel.SetText(Lang.getText(item.name));

		return this;
	}

    public Item GetItem()
    {
        return this.item;
    }

    public string GetName()
    {
        // Returns the untranslated value that SetItem passes to Lang.getText, not the label's
        // text.
        return item.name;
    }
}
