using UnityEngine;

/// <summary>
/// Base of every equipment piece (Arrow, Bow, Bracer) and, on its own, of the shop's SPECIAL
/// prefabs (ALL_BOWS, ALL_BRACERS). The type is the key of the prefab tables, the inventory and the
/// prices.
/// </summary>
public class Item : MonoBehaviour {

	/// <summary>
	/// Arrow names are ELEMENT or ELEMENT_MULTIPLE / ELEMENT_RADIOUS: Arrow splits the name on '_'
	/// and reads the second part.
	/// </summary>
	public enum TYPE
	{
		NORMAL_0,
		
		ELECTRIC,
		FIRE,
		EXPLOSIVE,
		STUN,
		ICE,
		POISON,
		
		ELECTRIC_MULTIPLE,
		ELECTRIC_RADIOUS,
		FIRE_MULTIPLE,
		FIRE_RADIOUS,
		STUN_MULTIPLE,
		STUN_RADIOUS,
		ICE_MULTIPLE,
		ICE_RADIOUS,
		POISON_MULTIPLE,
		POISON_RADIOUS,
		EXPLOSIVE_MULTIPLE,
		EXPLOSIVE_RADIOUS,
		
		BONE_BOW,
		HORUS_BOW,
		
		SOFT_LEATHER_BRACER,
		HARD_LEATHER_BRACER,
		
		ALL_BOWS,
		ALL_BRACERS
	}

	public enum GLOBAL_TYPE {ARROW, BOW, BRACER, SPECIAL};

	public TYPE type;
	public GLOBAL_TYPE globalType;
	public int price;

	public TYPE getItemType()
	{
		return type;
	}

	public GLOBAL_TYPE getItemGlobalType()
	{
		return globalType;
	}

	public int getPrice()
	{
		return price;
	}

	/// <summary>
	/// What a tap on the item in the in-game quick inventory does; only arrows act on it.
	/// </summary>
	public virtual void QuickInventoryAction()
	{
	}
}
