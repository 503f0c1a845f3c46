using SymeRa;
using System;
using UnityEngine;

public class LYDynDoc : MonoBehaviour
{
    public string m_doc;
    public int m_id;

    UILabel m_label;
    /// <summary>
    /// Replaces "STRING0", "STRING1"... in m_doc with strs in order. With ten or more strings,
    /// "STRING1" also matches inside "STRING10", so that placeholder is overwritten by strs[1]
    /// first.
    /// </summary>
    public void SetLocalText(string[] strs)
    {
        string _doc = m_doc;
        for (int i = 0, imax = strs.Length; i < imax; i++)
        {
            _doc = _doc.Replace("STRING" + i, strs[i]);
        }

        if (m_label == null)
        {
            m_label = gameObject.GetComponent<UILabel>();
        }
        if (m_label != null)
        {
            m_label.text = _doc;
        }
    }
}
