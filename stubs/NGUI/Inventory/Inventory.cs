// Stand-in for NGUI's example inventory (InvBaseItem, InvGameItem, InvDatabase, InvEquipment): item
// templates kept in databases, items made from them, and the equipment that holds one item a slot.
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class InvBaseItem
{
	public enum Slot
	{
		None,
		Weapon,
		Shield,
		Body,
		Shoulders,
		Bracers,
		Boots,
		Trinket,
	}

	// Number within its database.
	public int id16;
	public Slot slot = Slot.None;
	public int minItemLevel = 1;
	public int maxItemLevel = 50;
}

[System.Serializable]
public class InvGameItem
{
	public enum Quality
	{
		Broken,
		Cursed,
		Damaged,
		Worn,
		Sturdy,
		Polished,
		Improved,
		Crafted,
		Superior,
		Enchanted,
		Epic,
		Legendary,
	}

	public int itemID;
	public Quality quality = Quality.Sturdy;
	public int itemLevel = 1;
	public InvBaseItem baseItem;

	public InvGameItem(int id, InvBaseItem bi)
	{
		itemID = id;
		baseItem = bi;
	}
}

public class InvDatabase : MonoBehaviour
{
	// The databases of the scene.
	public static List<InvDatabase> list = new List<InvDatabase>();

	public int databaseID = 0;
	public List<InvBaseItem> items = new List<InvBaseItem>();

	void OnEnable() { list.Add(this); }
	void OnDisable() { list.Remove(this); }

	// id holds the database's ID in its upper 16 bits and the item's id16 in the lower ones.
	public static InvBaseItem FindByID(int id)
	{
		foreach (InvDatabase db in list)
			if (db.databaseID == (id >> 16)) return db.items.Find(item => item.id16 == (id & 0xFFFF));
		return null;
	}
}

public class InvEquipment : MonoBehaviour
{
	InvGameItem[] mItems = new InvGameItem[System.Enum.GetValues(typeof(InvBaseItem.Slot)).Length];

	// Puts the item in its slot and hands back the one it replaces (an item with no slot is handed back unequipped).
	public InvGameItem Equip(InvGameItem item)
	{
		if (item == null || item.baseItem == null || item.baseItem.slot == InvBaseItem.Slot.None) return item;
		int slot = (int)item.baseItem.slot;
		InvGameItem previous = mItems[slot];
		mItems[slot] = item;
		return previous;
	}
}
