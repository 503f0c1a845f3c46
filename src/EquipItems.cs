using UnityEngine;

/// <summary>
/// Very simple example script that demonstrates ability to quickly create random equipment using the simple Equip() functionality.
/// In your own scripts you can create items any other way, such as loading their information from a text file.
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Items")]
public class EquipItems : MonoBehaviour
{
	public int[] itemIDs;

	void Start ()
	{
		if (itemIDs != null && itemIDs.Length > 0)
		{
			InvEquipment eq = GetComponent<InvEquipment>();
			if (eq == null) eq = gameObject.AddComponent<InvEquipment>();

			int qualities = 12;

			for (int i = 0, imax = itemIDs.Length; i < imax; ++i)
			{
				int id = itemIDs[i];
				InvBaseItem bi = InvDatabase.FindByID(id);

				if (bi != null)
				{
					InvGameItem item = new InvGameItem(id, bi);
					// Random.Range with int arguments excludes the upper bound, so quality is 0 to
					// 11.
					item.quality = (InvGameItem.Quality)Random.Range(0, qualities);
					item.itemLevel = NGUITools.RandomRange(bi.minItemLevel, bi.maxItemLevel);
					eq.Equip(item);
				}
				else Debug.LogWarning("Can't resolve the item ID of " + id);
			}
		}
		// Removes only this component, even when nothing was equipped, so equipping runs once.
		Destroy(this);
	}
}
