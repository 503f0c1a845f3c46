/*
 * Keeps a list of Transforms and makes one of them active while the others are switched off,
 * chosen either by reference or by name.
 */
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 易用对象 
/// </summary>

public class TabGroup
{
    public List<Transform> m_tab = new List<Transform>();

    public void AddTab(Transform obj)
    {
        m_tab.Add(obj);
    }
    public void DelTab(Transform obj)
    {
        // List.Remove drops only the first occurrence, and AddTab allows duplicates.
        m_tab.Remove(obj);
    }
    public void DelAll()
    {
        m_tab.Clear();
    }

    public void SetTab(Transform obj)
    {
        for (int i = 0; i < m_tab.Count; ++i)
        {
            if (obj == null || m_tab[i] != obj)
            {
                Util.SetActive(m_tab[i], false);
            }
            else
            {
                Util.SetActive(m_tab[i], true);
            }
        }
    }
    /// <summary>
    /// active when name equal
    /// </summary>
    public void SetTab(string obj)
    {
        for (int i = 0; i < m_tab.Count; ++i)
        {
            // A null or empty name switches every tab off, and every tab with a matching name is
            // switched on.
            if (string.IsNullOrEmpty(obj) || m_tab[i].name != obj)
            {
                Util.SetActive(m_tab[i], false);
            }
            else
            {
                Util.SetActive(m_tab[i], true);
            }
        }
    }

}
