/*
 * Pools UI transforms by name. The first transform seen under a name becomes its template, later
 * ones wait in a per-name list, and GetItem hands out a pooled one or clones the template when the
 * list is empty. Init seeds the pool from a parent's existing children. Handed-out items are
 * re-parented under that parent, reset to zero local position and unit scale, and activated.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LYItemPool
{
    private Transform m_parent_trans = null;

    private Dictionary<string, List<Transform>> m_item_dict = new Dictionary<string, List<Transform>>();
    private Dictionary<string, Transform> m_item_template_dict = new Dictionary<string, Transform>();

    public void Init(Transform parent)
    {
        // Fresh dictionaries drop any earlier entries without destroying their objects.
        m_item_dict = new Dictionary<string, List<Transform>>();
        m_item_template_dict = new Dictionary<string, Transform>();

        m_parent_trans = parent;
        if (parent != null)
        {
            int child_count = parent.childCount;
            for (int i = 0; i < child_count; ++i)
            {
                AddItem(parent.GetChild(i));
            }
        }
    }

    public Transform GetParent()
    {
        return m_parent_trans;
    }

    public void AddItem(Transform tran, bool insert_from_head = false)
    {
        if (tran == null)
            return;
        // The name is read only after LYUtil.RemoveParamList has run on the transform.
        LYUtil.RemoveParamList(tran);
        string name = tran.name;
        if (!m_item_dict.ContainsKey(name))
            m_item_dict.Add(name, new List<Transform>());
        // A new name's first transform becomes its template without being hidden or listed.
        // Re-adding the template hides it, and a transform already in the list is ignored.
        if (!m_item_template_dict.ContainsKey(name))
            AddTemplateItem(tran);
        else if (tran != m_item_template_dict[name])
        {
            if (m_item_dict.ContainsKey(name) && !m_item_dict[name].Contains(tran))
            {
                if (insert_from_head)
                    m_item_dict[name].Insert(0,tran);
                else
                    m_item_dict[name].Add(tran);
            }
        }
        else
        {
            tran.gameObject.SetActive(false);
        }
    }

    public bool HasItem(string name)
    {
		// True once any transform of that name was added, even if its list is now empty, because
		// AddItem creates both entries together; GetItem then clones the template.
		return m_item_dict.ContainsKey(name);
    }

    public Transform GetItem(string name)
    {
        if (!HasItem(name))
        {
            Debug.LogError("[Error, GetItem !m_item_dict.ContainsKey:" + name);
            return null;
        }
        List<Transform> tran_list = m_item_dict[name];
        Transform ret_tran = null;

        // Picks the first active entry, else the last one: for [A off, B on, C off] it returns B,
        // and for [A off, C off] it returns C.
        if (tran_list.Count > 0)
        {
            int index = tran_list.Count - 1;    // 不激活的都在队尾
            for (int i = 0; i < tran_list.Count; i++)
            {
                if (tran_list[i].gameObject.activeSelf)
                {
                    index = i;
                    break;
                }
            }
            ret_tran = tran_list[index];

            tran_list.RemoveAt(index);
            m_item_dict[name] = tran_list;
        }
        else
        {
            // The template itself stays in the pool; only its clone is handed out.
            ret_tran = GameObject.Instantiate(m_item_template_dict[name]);
        }
        
        if(m_parent_trans != null)
            ret_tran.parent = m_parent_trans;
        LYUI.SetActive(true, ret_tran);
        ret_tran.name = name;
        ret_tran.localPosition = Vector3.zero;
        ret_tran.localScale = Vector3.one;
        return ret_tran;
    }

    /// <summary>
    /// 隐藏未激活目录
    /// </summary>
    public void SetOtherDeactive()
    {
        // Hides every listed item and every template, which is everything the pool is not
        // currently lending out.
        foreach (var value_list in m_item_dict.Values)
        {
            for (int i = 0; i < value_list.Count; ++i)
            {
                value_list[i].gameObject.SetActive(false);
            }
        }
        foreach (var value in m_item_template_dict.Values)
        {
            value.gameObject.SetActive(false);
        }
    }

	/// <summary>
	/// 把未激活目录设置到指定位置
	/// </summary>
	public void SetOtherPosition(Vector3 pos)
    {
        foreach (var value_list in m_item_dict.Values)
        {
            for (int i = 0; i < value_list.Count; ++i)
            {
                value_list[i].position = pos;
            }
        }
        foreach (var value in m_item_template_dict.Values)
        {
            value.position = pos;
        }
    }

    private void AddTemplateItem(Transform tran)
    {
        LYUtil.RemoveParamList(tran);
        string name = tran.name;
        if (!m_item_template_dict.ContainsKey(name))
        {
            m_item_template_dict.Add(name, tran);
        }
    }
}
