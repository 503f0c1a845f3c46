/*
 * Component version of TabGroup: m_tab is a public list on a MonoBehaviour, so it can be filled in
 * the Inspector, and SetTab activates only the matching entry.
 */
using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// 易用ngui对象
/// </summary>
public class TabGroupGameobject : MonoBehaviour
{
    public List<Transform> m_tab = new List<Transform>();

    public void SetTab(Transform obj)
    {
        for (int i = 0; i < m_tab.Count; ++i)
        {
            // A null argument, or one not in the list, leaves every tab switched off.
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
            // A null or empty name switches every tab off.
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
