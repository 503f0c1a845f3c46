// Stand-in for NGUI's inventory example InvEquipment: one equipped item per slot.
using UnityEngine;

public class InvEquipment : MonoBehaviour
{
	InvGameItem[] mItems;

	/// <summary>Puts the item in its slot and returns the item it replaced; an item without a slot is returned unequipped.</summary>
	public InvGameItem Equip(InvGameItem item)
	{
		if (item == null || item.baseItem == null) return null;
		InvBaseItem.Slot slot = item.baseItem.slot;
		if (slot == InvBaseItem.Slot.None)
		{
			Debug.LogWarning("Can't equip \"" + item.baseItem.name + "\": it has no slot");
			return item;
		}
		if (mItems == null) mItems = new InvGameItem[System.Enum.GetValues(typeof(InvBaseItem.Slot)).Length];
		InvGameItem prev = mItems[(int)slot];
		mItems[(int)slot] = item;
		return prev;
	}
}
