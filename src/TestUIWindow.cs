/*
 * Drives a demo window. Awake puts tab groups, grids, marquees and lists into their editor-preview
 * state. Each Update builds the RenderTree of the first child once, reruns layout when any tree
 * node or scroll view container is dirty, and refreshes list views, scroll views and lists.
 * ListItemSetValue is the demo fill callback that picks each item's tab from its index.
 */
using UnityEngine;

public class TestUIWindow : MonoBehaviour
{
    SymeRa.Xml2Prefab.RenderTree m_tree;
    Transform m_window_trans;

    void Awake()
    {
        // Grids, lists, the render tree and dirty checks all work on this first child, so the
        // content must be child 0; tabs and marquees are searched from this object instead.
        m_window_trans = transform.GetChild(0);

        LYTabGroup[] tab_view = GetComponentsInChildren<LYTabGroup>();
        foreach (LYTabGroup tab in tab_view)
        {
            // Tab groups flagged m_under_controller keep their state; only the others take the
            // editor-chosen active name.
            if(tab.m_under_controller == false)
               tab.UseEditorActiveName();
        }
        {

            LYGrid[] list_view = m_window_trans.GetComponentsInChildren<LYGrid>();
            foreach (LYGrid grid in list_view)
            {
                grid.UseEditorItems();
            }
        }
        {
            LYMarquee[] marquee_view = GetComponentsInChildren<LYMarquee>();
            foreach (LYMarquee marquee in marquee_view)
            {
                marquee.UseEditorItems();
                marquee.UpdateView(1f, -1);
            }
        }
        {
            LYList[] list_view = m_window_trans.GetComponentsInChildren<LYList>();
            foreach (LYList list in list_view)
            {
                list.UseEditorItems(ListItemSetValue);
                list.UpdateView();
            }
        }
    }

    private void OnGUI()
    {
    }

    void Update()
    {
        // 第一次进入，创建UI树
        if (m_tree == null)
        {
            //创建树
            m_tree = SymeRa.Xml2Prefab.RenderUtil.GenerateRenderTree(m_window_trans);
            //仅为演示，默认设置所有控件脏
            SetDirty();
        }
        // A relayout this frame also forces the list-view and scroll-view refresh below, even when
        // no scroll view container is dirty.
        bool is_event = false;
        if (IsTreeDirty(m_tree))
        {
            SymeRa.Xml2Prefab.RenderUtil.UpdateUI(m_tree, true);
            is_event = true;
        }

        if (is_event || IsScrollViewDirty())
        {
            LYListView[] list_view = m_window_trans.GetComponentsInChildren<LYListView>();
            foreach (LYListView list in list_view)
            {
                list.UseEditorItems(ListItemSetValue);
            }
            LYScrollView[] scroll_view = m_window_trans.GetComponentsInChildren<LYScrollView>();
            foreach (LYScrollView scroll in scroll_view)
            {
                scroll.UpdateView(true);

                //主要为了编辑器模式下的拖拽，提取滚屏设置的状态
                LYTabGroup[] tab_view = scroll.GetComponentsInChildren<LYTabGroup>();
                foreach (LYTabGroup tab in tab_view)
                {
                    if (tab.m_under_controller == false)
                        tab.UseEditorActiveName();
                }
            }
        }
        {
            // Lists are refreshed every frame, whether or not anything is dirty.
            LYList[] list_view = m_window_trans.GetComponentsInChildren<LYList>();
            foreach (LYList list in list_view)
            {
                list.UseEditorItems(ListItemSetValue);
                list.UpdateView();
            }
        }
    }

    //仅为演示控件api使用协议填充数据
    void ListItemSetValue(Transform trans, object data, int idx)
    {
        LYTabGroup[] tab_view = trans.GetComponentsInChildren<LYTabGroup>();
        foreach (LYTabGroup tab in tab_view)
        {
            if (tab.m_under_controller == false)
                tab.Active(tab.m_trans_list[idx % tab.m_trans_list.Count].name);
        }
    }

    /// <summary>
    /// Depth-first search that returns at the first dirty node, so false means every node was
    /// checked.
    /// </summary>
    bool IsTreeDirty(SymeRa.Xml2Prefab.RenderTree tree)
    {
        if (tree.m_node.m_is_dirty == true)
            return true;
        for (int idx = 0; idx < tree.m_child_list.Count; ++idx)
        {
            if (IsTreeDirty(tree.m_child_list[idx]))
                return true;
        }
        return false;
    }

    bool IsScrollViewDirty()
    {
        var scrolls = m_window_trans.GetComponentsInChildren<LYScrollView>();
        foreach (var item in scrolls)
        {
            var t = item.GetType();

            // The exact-type comparison skips scroll views of derived types; only plain
            // LYScrollView containers, inactive ones included, are checked.
            if (t == typeof(LYScrollView))
            {
                var containers = item.transform.GetComponentsInChildren<RenderContainer>(true);
                foreach (var container in containers)
                {
                    if (container.m_is_dirty)
                        return true;
                }
            }
        }
        return false;
    }

    //设置所有节点为脏
    void SetDirty()
    {
        // Inactive nodes are included; nodes under a LYListView or LYGrid, themselves included,
        // are cleared instead of marked.
        RenderContainer[] list = m_window_trans.GetComponentsInChildren<RenderContainer>(true);
        foreach (RenderContainer cmp in list)
        {
            if (cmp.gameObject.GetComponentInParent<LYListView>() == null
                && cmp.gameObject.GetComponentInParent<LYGrid>() == null)
            {
                cmp.m_is_dirty = true;
            }
            else
            {
                cmp.m_is_dirty = false;
            }

        }
    }
}
