using UnityEngine;

/// <summary>
/// The arrows put in the quiver ("carcaj") on the equipment screen before a level. The level reads
/// them after the scene change, so the one instance is static. Slot 0 of the level's quiver is the
/// plain arrow, so index i here is the level's slot i+1. Not persisted.
/// </summary>
public class CarcajInventory {

	public const int MAX_SLOTS = 6;

	public class CarcajInventoryItem
	{
		private GameObject itemGameObject;

		public CarcajInventoryItem(GameObject item)
		{
			itemGameObject = item;
		}

		public bool IsEmpty()
		{
			return itemGameObject == null;
		}

		public GameObject GetItemGameObject()
		{
			return itemGameObject;
		}
	}

	public static readonly CarcajInventory Instance = new CarcajInventory();

	private CarcajInventoryItem[] items = new CarcajInventoryItem[MAX_SLOTS];

	private CarcajInventory()
	{
		Reset();
	}

	/// <summary>
	/// Empties every slot.
	/// </summary>
	public void Reset()
	{
		for(int i = 0; i < MAX_SLOTS; i++)
		{
			items[i] = new CarcajInventoryItem(null);
		}
	}

	public void SetItem(int index, GameObject item)
	{
		items[index] = new CarcajInventoryItem(item);
	}

	public CarcajInventoryItem GetItem(int index)
	{
		return items[index];
	}
}
