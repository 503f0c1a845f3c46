/*
 * Parses m_doc as one entry per line, each a child path and an integer id separated by a space.
 * SetTexts then fills those children with texts given in the same order as GetIdList returns the
 * ids. Init must run before GetIdList or SetTexts.
 */
using UnityEngine;
using System.Collections.Generic;

public class LYViewDoc : MonoBehaviour
{
	public string m_doc;
	private List<Item> m_item_list = new List<Item>();
	public void Init()
	{
		m_item_list.Clear();
		var list = m_doc.Split('\n');
		if(list != null)
		{
			foreach(var line in list)
			{
				if(!string.IsNullOrEmpty(line))
				{
					var item = new Item();
					var doc_split = line.Split(' ');
					// A line with no space gets "x" as its id, which fails to parse, so the line
					// is dropped. "Panel/Title 12" gives path Panel/Title and id 12; anything
					// after a second space is ignored.
					var doc_id = (doc_split.Length > 1) ? doc_split[1] : "x";
					item.m_path = doc_split[0];
					if(int.TryParse(doc_id,out item.m_id))
					{
						m_item_list.Add(item);
					}
				}
			}
		}
	}
	public int[] GetIdList()
	{
		var list = new List<int>();
		foreach(var item in m_item_list)
		{
			list.Add(item.m_id);
		}
		return list.ToArray();
	}

    public void SetTexts(string[] txts)
    {
        // txts[i] pairs with the i-th parsed item, so txts must not be longer than the item list.
        for (int i = 0, list_count = txts.Length; i < list_count; ++i)
        {
            var txt =  txts[i];
            m_item_list[i].m_doc = txt;
            var trans = gameObject.transform.Find(m_item_list[i].m_path);
            if (trans != null)
            {
                // Texts containing STRING get a LYDynDoc with the text and id instead of being set
                // directly; in the editor, other texts get one too as well as being set.
                if (txt.Contains("STRING"))
                {
                    var dynDoc = trans.gameObject.AddComponent<LYDynDoc>();
                    dynDoc.m_doc = txt;
                    dynDoc.m_id = m_item_list[i].m_id;
                }
                else
                {
                    if (Application.isEditor)
                    {
                        var dynDoc = trans.gameObject.AddComponent<LYDynDoc>();
                        dynDoc.m_doc = txt;
                        dynDoc.m_id = m_item_list[i].m_id;
                    }
                    LYUI.SetText(new string[]{txt}, trans);
                }
            }
        }
    }
	private class Item
	{
		public int m_id;
		public string m_doc;
		public string m_path;
	}
}
