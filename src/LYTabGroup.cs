/*
 * Shows one entry of a tab list by name and hides the rest, and passes clicks on this object to
 * clickAction with its own transform. Start hooks OnClicked as the pre-click action of an
 * OnClickHandle on the same object, when one is present. The editor helpers store a name and later
 * activate it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class LYTabGroup : MonoBehaviour
{
    public List<Transform> m_trans_list = new List<Transform>();
    public Action<Transform> clickAction = null;
    public bool m_under_controller = false;
    [SerializeField]
    private string m_editor_active_name = null;

    void Start()
    {
        OnClickHandle onclick_handle = GetComponent<OnClickHandle>();
        if (onclick_handle != null)
        {
            onclick_handle.SetClickPreAction(OnClicked);
        }
    }
    /// <summary>
    /// 根据名字显示对应的Trans
    /// </summary>
    /// <param name="name"></param>
    public void Active(string name)
    {
        for (int i = 0, list_count = m_trans_list.Count; i < list_count; ++i )
        {
            // Names match exactly: a name with no match hides every entry, and duplicates of a
            // name all show.
            var tmp_active = (name == m_trans_list[i].name);
            Util.SetActive(m_trans_list[i], tmp_active);
        }
    }

    private void OnClicked()
    {
        if (clickAction != null)
        {
            clickAction(this.transform);
        }
    }

    [LuaInterface.NoToLua]
    public void SetEditorActiveName(string active_name)
    {
        if (string.IsNullOrEmpty(active_name))
        {
            // An empty name falls back to the first entry, so the list must not be empty.
            // Otherwise a suffix is added, so "shop" becomes "shop_tab_status".
            m_editor_active_name = m_trans_list[0].name;
        }
        else
        {
            m_editor_active_name = active_name + "_tab_status";
        }
    }

    [LuaInterface.NoToLua]
    public void UseEditorActiveName()
    {
        Active(m_editor_active_name);
    }
}
