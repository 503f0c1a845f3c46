using SymeRa;
using System;
using UnityEngine;

public class LYDynDoc : MonoBehaviour
{
    public string m_doc;
    public int m_id;

    UILabel m_label;
    /// <summary>
    /// Replaces "STRING0", "STRING1"... in m_doc with strs, the highest number first so that
    /// "STRING1" does not match inside "STRING10".
    /// </summary>
    public void SetLocalText(string[] strs)
    {
        string _doc = m_doc;
        for (int i = strs.Length - 1; i >= 0; i--)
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
