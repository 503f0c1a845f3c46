/*
 * Turns a camera into a scrolling window over a panel of widgets. Start links the draggable camera
 * to the panel, sets its drag scale by direction and links every collider under the panel to it.
 * UpdateViewPort sizes the camera viewport and the box collider that the rest of the class reads
 * as the view size. UpdateView rebuilds the panel layout and places it against the view. When the
 * camera moves, LateUpdate makes the scroll bar and the float windows follow. Release callbacks
 * and OnUpdate report drags past a margin at the top or bottom.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SymeRa.Xml2Prefab;

public class LYScrollView : MonoBehaviour
{

    public enum ScrollDirction
    {
        Horizontal,
        Vertical,
        None,
    };
    [LuaInterface.NoToLua]
    public ScrollDirction m_dirction; // ScrollView method
    [LuaInterface.NoToLua]
    public bool m_drag_forward; // default false:forward of middle
    [LuaInterface.NoToLua]
    public Transform m_objects_panel_trans; // need drag object
    [LuaInterface.NoToLua]
    public Transform m_camera_trans;
    [LuaInterface.NoToLua]
    public List<Transform> m_float_window_list = new List<Transform>();// need float object
    [LuaInterface.NoToLua]
    public int m_offset_index = 0; // offset x
    [LuaInterface.NoToLua]
    public UIScrollBar m_scroll_bar; // scrollbar
    protected UIDraggableCamera m_draggable_camera;
    protected LYViewport m_viewport;
    protected BoxCollider m_box_collider;
    protected bool m_move_objects_panel = true;
    protected bool m_can_preview_trans = false;
    /// <summary>
    /// Captured in Start before anything moves the panel; SetViewAndCameraPosition resets to it.
    /// </summary>
    private Vector3 m_objects_panel_init_pos;
    /// <summary>
    /// Starts at zero, so the first LateUpdate refreshes unless the camera sits within one unit of
    /// the origin.
    /// </summary>
    protected Vector3 m_last_camera_pos = Vector3.zero;
    private System.Action m_cb_in_offset;
    private System.Action m_cb_out_offset;
    private System.Action m_cb_refresh;
    /// <summary>
    /// Shared by SetDragCallback and OnUpdate; SetDragCallback overwrites it.
    /// </summary>
    private int m_offset_distance = 50;
    private System.Action<bool> m_on_bottom_press;
    private System.Action<bool> m_on_top_press;
    private System.Action<bool> m_on_refresh_press;

    private Bounds m_bounds = new Bounds();
    /// <summary>
    /// False until UpdateView sets it, so before then GetObjectsPanelBounds returns an empty
    /// zero-sized Bounds.
    /// </summary>
    private bool m_need_update_bounds = false;

    // Use this for initialization
    public virtual void Start()
    {

        // Start needs both transforms assigned, and a UIDraggableCamera, a BoxCollider and a
        // LYViewport on the camera object.
        m_objects_panel_init_pos = m_objects_panel_trans.localPosition;
        m_move_objects_panel = true;
        m_can_preview_trans = false;
        m_draggable_camera = m_camera_trans.GetComponent<UIDraggableCamera>();
        if (m_dirction == ScrollDirction.Horizontal)
        {
            m_draggable_camera.scale.Set(1f, 0f);
        }
        else if (m_dirction == ScrollDirction.Vertical)
        {
            m_draggable_camera.scale.Set(0f, 1f);
        }
        else
        {
            m_draggable_camera.scale.Set(0f, 0f);
        }
        // The camera's bounds come from the panel, so ImmediateConstrain clamps the camera to the
        // panel's content.
        m_draggable_camera.rootForBounds = m_objects_panel_trans;
        m_box_collider = m_camera_trans.GetComponent<BoxCollider>();

        m_viewport = m_camera_trans.GetComponent<LYViewport>();
        // Init must run before UpdateViewPort calls the viewport's LateUpdate, which uses the
        // camera it finds.
        m_viewport.Init();
        UICamera.ReSortCamera();
        // Runs after m_draggable_camera is set, so every linked UIDragCamera gets a live
        // reference.
        AddDragCamera(m_objects_panel_trans);
    }

    protected virtual void LateUpdate()
    {
        // Refreshes only after a move of more than one local unit since the last refresh, so small
        // jitter is skipped.
        if (Vector3.SqrMagnitude(m_last_camera_pos - m_camera_trans.localPosition) > 1)
        {
            UpdateScrollBarPosition();
            UpdateScrollBar();
            UpdateFloatWindowPosition();
            m_last_camera_pos = m_camera_trans.localPosition;
        }
    }

    ///////////////////////////////////////////////////
    //Action : UpdateViewPort
    //param: 
    //  top_left -- 上左限的y值
    //  bottom_right -- 下右限的y
    //////////////////////////////////////////////////
    public void UpdateViewPort(Vector3 top_left, Vector3 bottom_right)
    {
        // The corners take world positions; the viewport's LateUpdate is called at once so the
        // camera rect matches this frame.
        m_viewport.topLeft.position = top_left;
        m_viewport.bottomRight.position = bottom_right;
        m_viewport.LateUpdate();
        Vector3 size = Vector3.zero;
        // Size comes from the corners in local space: top left (-200,300) and bottom right
        // (200,-300) give 400 by 600. ViewportSize later returns this size.
        size.x = m_viewport.bottomRight.localPosition.x - m_viewport.topLeft.localPosition.x;
        size.y = m_viewport.topLeft.localPosition.y - m_viewport.bottomRight.localPosition.y;
        m_box_collider.size = size;
        m_box_collider.center = Vector3.zero;
    }
    //////////////////////////////////////
    //Function : UpdateView
    //Action : 更新整体的view
    /////////////////////////////////////
    public virtual void UpdateView(bool re_position)
    {
        // Rebuilding the layout first makes the container's m_size match the current content.
        RenderTree tree = RenderUtil.GenerateRenderTree(m_objects_panel_trans);
        RenderUtil.SetRenderTreeDirty(tree);
        RenderUtil.UpdateUI(tree);
        // Turns off a running spring so it does not pull the camera away from the position set
        // below.
        SetSpringPosition(false);
        if (re_position)
        {
            m_camera_trans.transform.localPosition = (ViewportCenter() + new Vector3(1500 * m_offset_index, 0, 0));
            var tmp_pos = m_camera_trans.transform.localPosition;
            var size = ViewportSize();
            var target = m_objects_panel_trans.GetComponent<RenderContainer>();
            if (m_dirction == ScrollDirction.Horizontal)
            {
                if (m_drag_forward)
                {
                    // With a view width of 800 and content of 1200, this adds 200; the other
                    // branch adds -200.
                    tmp_pos.x += (-size.x / 2f + target.m_size.x / 2f);
                }
                else
                {
                    tmp_pos.x += (size.x / 2f - target.m_size.x / 2f);
                }

            }
            else
            {
                if (m_drag_forward)
                {
                    tmp_pos.y += (size.y / 2f - target.m_size.y / 2f);
                }
                else
                {
                    tmp_pos.y += (-size.y / 2f + target.m_size.y / 2f);
                }

            }
            // The panel takes the shifted camera position, then the camera is clamped to the new
            // content.
            m_objects_panel_trans.localPosition = tmp_pos;
            ImmediateConstrain();
        }
        // Marks the bounds dirty before UpdateScrollBar reads them below.
        m_need_update_bounds = true;
        UpdateScrollBarLengthAndPosition();
        UpdateScrollBar();
        UpdateFloatWindowPosition();
        m_can_preview_trans = true;
    }

    public virtual bool CanPreviewTrans()
    {
        return true;
    }

    /// <summary>
    /// Moves the camera to the panel position plus the named child's offset on the scroll axis and
    /// clamps it. The immediate mode stays there; otherwise the camera goes back and springs to the
    /// clamped spot. Returns false and leaves the camera unchanged when the name is not found.
    /// </summary>
    public virtual bool PreviewTrans(string trans_name, bool immediate, System.Action finished)
    {
        var trans = LYUI.FindTrans(m_objects_panel_trans, trans_name);
        if (trans == null) return false;

        var orignal_pos = m_camera_trans.localPosition;
        Vector3 new_pos = m_objects_panel_trans.localPosition;
        if (m_dirction == ScrollDirction.Vertical)
        {
            new_pos.y += trans.localPosition.y;
        }
        else if (m_dirction == ScrollDirction.Horizontal)
        {
            new_pos.x += trans.localPosition.x;
        }
        m_camera_trans.localPosition = new_pos;
        ImmediateConstrain();
        if (immediate)
        {
            UpdateScrollBar();
            if (finished != null)
                finished();
        }
        else if ((m_camera_trans.localPosition - orignal_pos).sqrMagnitude <= 1.0f)
        {
            if (finished != null)
                finished();
        }
        else
        {
            // Reads the clamped world position, then restores the camera so the spring travels
            // from the old spot to it at strength 13, unaffected by time scale.
            var to = m_camera_trans.position;
            m_camera_trans.localPosition = orignal_pos;
            var sp = SpringPosition.Begin(m_camera_trans.gameObject, to, 13f);
            sp.ignoreTimeScale = true;
            sp.worldSpace = true;
            if (finished != null)
                sp.onFinished = () => { finished(); };
        }
        return true;
    }


    ///////////////////////////////////////////////
    // Function : SetCameraPosition
    // Action : 设置Camera的位置
    //////////////////////////////////////////////
    public void SetCameraPosition(Vector3 position, Transform anchor = null)
    {
        SetSpringPosition(false);
        // Without an anchor, position is a world position; with one, it is an offset from the
        // anchor's world position.
        if (anchor == null)
        {
            m_camera_trans.position = position;
        }
        else
        {
            m_camera_trans.position = anchor.position + position;
        }
        ImmediateConstrain();
    }


    //////////////////////////////////////
    //Function : constrainToBounds
    //Aciton : camera 位置的限制
    //////////////////////////////////////
    public void ConstrainToBounds(bool immediate)
    {
        m_draggable_camera.CalculateBounds();
        m_draggable_camera.ConstrainToBounds(immediate);
    }

    /// <summary>
    /// 取得滑动框架下的某个Trans
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public UnityEngine.Transform GetFloatTrans(string name)
    {
        // Searches from the end, so with duplicate names the later entry wins; returns null when
        // none match.
        for (int i = m_float_window_list.Count - 1; i >= 0; --i)
        {
            if (m_float_window_list[i].name == name)
            {
                return m_float_window_list[i];
            }
        }
        return null;
    }

    //////////////////////////////////////
    //Function : Fun Update
    //Action : 更新bar 和view
    /////////////////////////////////////
    protected void UpdateScrollBarLengthAndPosition()
    {
        UpdateScrollBarPosition();
        UpdateScrollBarLength();
    }

    protected void UpdateScrollBarLength()
    {
        Vector2 size = ViewportSize();
        var back_widget = m_scroll_bar.backgroundWidget;
        if (m_dirction == ScrollDirction.Horizontal)
        {
            // The bar background spans the view on the scroll axis, rounded: a view width of 799.6
            // gives 800.
            back_widget.width = Mathf.RoundToInt(size.x);
        }
        else
        {
            back_widget.height = Mathf.RoundToInt(size.y);
        }
    }

    protected void UpdateScrollBarPosition()
    {
        Vector3 position = m_scroll_bar.transform.localPosition;
        Vector2 size = ViewportSize();
        // Puts the bar at the view's right edge and bottom edge on both axes, whatever the
        // direction.
        position.x = m_camera_trans.localPosition.x + size.x / 2f;
        position.y = m_camera_trans.localPosition.y + size.y / -2f;
        m_scroll_bar.transform.localPosition = position;
    }
    ///////////////////////////////////////////
    //Function : UpdateFloatWindowPosition
    //Action : 浮动框跟随着camera
    ////////////////////////////////////////////
    public void UpdateFloatWindowPosition()
    {
        if (m_float_window_list != null)
        {
            for (int i = 0; i < m_float_window_list.Count; ++i)
            {
                // Each float window is pinned to the camera's world position, so it stays put on
                // screen while the content scrolls.
                m_float_window_list[i].position = m_camera_trans.position;
            }
        }
    }
    /// <summary>
    /// 更新相关bar
    /// </summary>
    protected void UpdateScrollBar()
    {
        UpdateFloatWindowPosition();
        var bounds = GetObjectsPanelBounds();
        float contentMin;
        float contentMax;
        float contentSize;
        float viewSize;
        if (m_dirction == ScrollDirction.Horizontal)
        {
            // Works out how much content lies beyond each view edge: with bounds from -600 to 600
            // and an 800 view centered on 0, 200 is hidden on each side.
            contentMin = bounds.min.x;
            contentMax = bounds.max.x;
            float viewMin = m_camera_trans.localPosition.x - ViewportSize().x * 0.5f;
            float viewMax = m_camera_trans.localPosition.x + ViewportSize().x * 0.5f;
            contentMin = viewMin - contentMin;
            contentMax = contentMax - viewMax;
            contentSize = bounds.size.x;
            viewSize = ViewportSize().x;
        }
        else
        {
            // Vertically, the minimum side is the top: content above the view top, then content
            // below the view bottom.
            contentMin = bounds.max.y;
            contentMax = bounds.min.y;
            float viewMin = m_camera_trans.localPosition.y + ViewportSize().y * 0.5f;
            float viewMax = m_camera_trans.localPosition.y - ViewportSize().y * 0.5f;
            contentMin = contentMin - viewMin;
            contentMax = viewMax - contentMax;
            contentSize = bounds.size.y;
            viewSize = ViewportSize().y;
        }
        UpdateScrollBar(m_scroll_bar, contentMin, contentMax, contentSize, viewSize);
    }

    protected void UpdateScrollBar(UIScrollBar scroll_bar, float content_min, float content_max, float content_size, float view_size)
    {
        if (scroll_bar == null)
            return;
        float totalPercent;
        if (view_size < content_size)
        {
            // Hidden amounts become fractions of the content, clamped to 0..1, so overshoot past
            // an edge counts as zero.
            content_min = Mathf.Clamp01(content_min / content_size);
            content_max = Mathf.Clamp01(content_max / content_size);
            totalPercent = content_min + content_max;
            // The value is the share of hidden content that lies before the view: 200 on each side
            // of 1200 gives about 0.167 each, a value of 0.5 and a barSize of about 0.667. A total
            // at or below 0.001 gives 1.
            scroll_bar.value = totalPercent > 0.001f ? content_min / totalPercent : 1f;
        }
        else
        {
            // Content that fits the view gives value 0 and a full bar.
            scroll_bar.value = 0f;
            totalPercent = 0;
        }
        if (scroll_bar != null)
        {
            scroll_bar.barSize = 1f - totalPercent;
        }
    }
    /// <summary>
    /// 根据Slider对应的视口size和camera对应的中心位置设置camera位置
    /// </summary>
    protected void SetViewAndCameraPosition(bool re_position)
    {
        if (m_move_objects_panel)
        {
            //视图Panel视目初始化为中心位置
            m_objects_panel_trans.localPosition = m_objects_panel_init_pos + new Vector3(1500 * m_offset_index, 0, 0);
            ImmediateConstrain();
        }
    }
    /////////////////////////////////////////////
    // Function : ViewportCenter
    // Action : 或取视图中心位置
    ////////////////////////////////////////////
    protected Vector3 ViewportCenter()
    {
        // Midpoint of the corners in local space: (-200,300) and (200,-300) give (0,0).
        var center = m_viewport.topLeft.localPosition + m_viewport.bottomRight.localPosition;
        return center / 2f;
    }
    protected Vector3 ViewportSize()
    {
		return m_box_collider.size;
	}
	
    protected void AddDragCamera(Transform parnet)
    {
        // Includes inactive children. A collider gets a new UIDragCamera only when it has a parent
        // and that parent has no UISlider; a collider that already has one is always linked.
        List<BoxCollider> subBoxCollider = new List<BoxCollider>(parnet.GetComponentsInChildren<BoxCollider>(true));
        foreach (BoxCollider box in subBoxCollider)
        {
            UIDragCamera dragCamera = box.gameObject.GetComponent<UIDragCamera>();
            if (null == dragCamera && null != box.transform.parent && null == box.transform.parent.GetComponent<UISlider>())
                dragCamera = box.gameObject.AddComponent<UIDragCamera>();
            if (null != dragCamera)
                dragCamera.draggableCamera = m_draggable_camera;
        }
    }

    public UIDraggableCamera GetDraggableCamera()
    {
        return m_draggable_camera;
    }

    public void ImmediateConstrain()
    {
        m_draggable_camera.CalculateBounds();
        m_draggable_camera.ConstrainToBounds(true);
    }
    /// <summary>
    /// camera弹性伸缩
    /// </summary>
    /// <param name="enabled"></param>
    protected void SetSpringPosition(bool enabled)
    {
        SpringPosition springComp = m_camera_trans.GetComponent<SpringPosition>();
        if (springComp != null)
        {
            springComp.enabled = enabled;
        }
    }
    /// <summary>
    /// 设置在拖到底下方向的边距时触发的事件
    /// </summary>
    /// <param name="callback"></param>
    /// <param name="distance"></param>
    public void SetDragBottomCallback(System.Action callback, int distance = 50)
    {
        // Each call replaces the handler of the call before, so the callback fires once per
        // release.
        m_draggable_camera.onPress -= m_on_bottom_press;
        m_on_bottom_press = (bool press) =>
        {
            if (!press)
            {
                // Fires on release only when the offset is more than distance below zero: with
                // distance 50, -60 fires and -40 does not.
                if (m_draggable_camera.GetCameraOffset().y + distance < 0)
                {
                    Debug.LogError("--SetDragTopCallback--到底部了");
                    if (callback != null)
                    {
                        callback();
                    }
                }
            }
        };
        m_draggable_camera.onPress += m_on_bottom_press;
    }
    /// <summary>
    /// 设置在拖到顶部方向的边距时触发的事件
    /// </summary>
    /// <param name="callback"></param>
    /// <param name="distance"></param>
    public void SetDragTopCallback(System.Action callback, int distance = 50)
    {
        // The old handler is removed first, so only the latest callback fires per release.
        m_draggable_camera.onPress -= m_on_top_press;
        m_on_top_press = (bool press) =>
        {
            if (!press)
            {
                // With distance 50, an offset of 60 fires and 40 does not.
                if (m_draggable_camera.GetCameraOffset().y - distance > 0)
                {
                    Debug.LogError("--SetDragTopCallback--到顶部了");
                    if (callback != null)
                    {
                        callback();
                    }
                }
            }
        };
        m_draggable_camera.onPress += m_on_top_press;
    }

    /// <summary>
    /// 取得Panel的Bounds
    /// </summary>
    /// <returns></returns>
    protected virtual Bounds GetObjectsPanelBounds()
    {
        // Bounds are cached until UpdateView marks them dirty, to avoid working them out on every
        // camera move. They are taken in the panel parent's space, where the camera position they
        // are compared with lies.
        if(m_need_update_bounds)
        {
            m_bounds = NGUIMath.CalculateRelativeWidgetBounds(m_objects_panel_trans.parent, m_objects_panel_trans);
            m_need_update_bounds = false;
        }
        return m_bounds;
    }

    private void OnDisable()
    {
        m_can_preview_trans = false;
    }

    /// <summary>
    /// 设置出入边线界限时所调用的回调方法
    /// </summary>
    /// <param name="cb_in_offset">进在回调</param>
    /// <param name="cb_out_offset">出在回调</param>
    /// <param name="cb_refresh">拉到顶回调</param>
    /// <param name="distance"></param>
    public void SetDragCallback(System.Action cb_in_offset, System.Action cb_out_offset, System.Action cb_refresh, int distance = 50)
    {
        // The stored callbacks and distance are shared with OnUpdate, so calling this also changes
        // OnUpdate's threshold.
        m_cb_in_offset = cb_in_offset;
        m_cb_out_offset = cb_out_offset;
        m_cb_refresh = cb_refresh;
        m_offset_distance = distance;
        m_draggable_camera.onPress -= m_on_refresh_press;
        m_on_refresh_press = (bool press) =>
        {
            if (!press)
            {
                // Only the refresh callback is used on release; the in and out callbacks are used
                // by OnUpdate.
                if (m_draggable_camera.GetCameraOffset().y + m_offset_distance < 0)
                {
                    if (m_cb_refresh != null)
                    {
                        m_cb_refresh();
                    }
                }
            }
        };
        m_draggable_camera.onPress += m_on_refresh_press;
    }

    /// <summary>
    /// 在Update中使用，需要在拖沓之中使用
    /// </summary>
    public void OnUpdate()
    {
        // The owner must call this each frame. It checks on every fifth frame, and only while the
        // camera is being dragged.
        if (Time.frameCount % 5 == 0 && m_draggable_camera != null && m_draggable_camera.IsDraging)
        {
            Vector3 camera_offset = m_draggable_camera.GetCameraOffset();
            // With distance 50, an offset of -70 calls the out callback and -30 the in callback;
            // exactly one of the two is chosen.
            if (camera_offset.y + m_offset_distance < 0)
            {
                if (m_cb_out_offset != null)
                {
                    m_cb_out_offset();
                }
            }
            else if (camera_offset.y + m_offset_distance >= 0)
            {
                if (m_cb_in_offset != null)
                {
                    m_cb_in_offset();
                }
            }
        }
    }
}
