/*
 * Holds one layout node's settings as serialized fields; enabling or disabling the component sets
 * m_is_dirty, which TestUIWindow polls to decide whether to rerun layout.
 */
using UnityEngine;
using SymeRa.Xml2Prefab;

//所有组件基础的组成容器组件
public class RenderContainer : MonoBehaviour
{
    public string m_name;
    public string m_id;
    public Vector2 m_margin;
    public Vector2 m_size;
    public bool m_auto_width;
    public bool m_auto_height;
    public bool m_is_dirty;
    public LayoutType m_layout_type;
    public Vector4 m_border;
    public Anchor m_align;
    public UIWidget.Pivot m_pivot;
    public bool m_is_size_ingore_margin;
    public bool m_is_child_ignore;

    //中途改变是否需要立刻生效
    void OnEnable()
    {
        m_is_dirty = true;
    }

    void OnDisable()
    {
        m_is_dirty = true;
    }
}
