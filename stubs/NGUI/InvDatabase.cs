// Stand-in for NGUI's inventory example InvDatabase: item templates; the enabled databases form a static list.
using System.Collections.Generic;
using UnityEngine;

public class InvDatabase : MonoBehaviour
{
	public static List<InvDatabase> list = new List<InvDatabase>();

	public List<InvBaseItem> items = new List<InvBaseItem>();

	void OnEnable() { if (!list.Contains(this)) list.Add(this); }
	void OnDisable() { list.Remove(this); }

	/// <summary>The template whose id16 is id, searched through every enabled database.</summary>
	public static InvBaseItem FindByID(int id)
	{
		for (int i = 0; i < list.Count; ++i)
		{
			List<InvBaseItem> items = list[i].items;
			for (int j = 0; j < items.Count; ++j)
				if (items[j].id16 == id) return items[j];
		}
		return null;
	}
}
