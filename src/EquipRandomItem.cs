using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Very simple example script that demonstrates ability to quickly create random equipment using the simple Equip() functionality.
/// In your own scripts you can create items any other way, such as loading their information from a text file.
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Random Item")]
public class EquipRandomItem : MonoBehaviour
{
	public InvEquipment equipment;

	void OnClick ()
	{
		if (equipment == null) return;
		// Draws only from the first database's items and quietly does nothing without a target or
		// items.
		List<InvBaseItem> items = InvDatabase.list[0].items;
		if (items.Count == 0) return;

		int qualities = 12;

		// The upper bound is exclusive, so index is always valid.
		int index = Random.Range(0, items.Count);
		InvBaseItem bi = items[index];
		InvGameItem item = new InvGameItem(index, bi);

		// Although not really necessary, let's demonstrate ability to stack quality and item level
		item.quality = (InvGameItem.Quality)Random.Range(0, qualities);
		item.itemLevel = NGUITools.RandomRange(bi.minItemLevel, bi.maxItemLevel);
		equipment.Equip(item);
	}
}
