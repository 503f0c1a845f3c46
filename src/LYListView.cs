/*
 * Shows a long list of items in a scroll view but creates and fills transforms only for the items
 * near the camera. Items are staged with AddItems and go live in UpdateView, or are appended
 * straight to the live list with AddExtraItems. Layout is lazy. GenerateItemsPlace places items
 * from one end of the list up to a few items past the one needed, and records how far placement
 * has reached. CalculateItemsBounds scales the size of that placed part up to the whole list, so
 * the base scroll view has bounds to clamp against. Whenever the camera leaves a small stable
 * zone, SetItemListByCameraPos releases items that fell out of an enlarged view rect and binds
 * those that entered it, taking transforms from released items of the same name or from
 * LYItemPool.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using SymeRa.Xml2Prefab;
using LuaInterface;

public class LYListView : LYScrollView
{
    /// <summary>
    /// Per-entry record for one data element. m_position is the item's centre in objects-panel
    /// space, and m_size, m_margin and m_gap_id are read from the RenderContainer of its transform.
    /// m_trans is null while the item has no bound transform, including after another item has
    /// taken it.
    /// </summary>
    private class Item
    {
        public int m_idx = 0;
        public Transform m_trans = null;
        public Vector3 m_position;
        public Vector2 m_size;
        public Vector2 m_margin;
        public bool m_is_static_size;
        public string m_gap_id;
        public string m_name;
        public object m_data = null;
        public Action<Transform, object, int> m_set_value_func = null;
        public ItemStatus m_status = ItemStatus.UnInit;

        public Item()
        {

        }

        /// <summary>
        /// Resets only the binding and status fields, so a new item starts UnInit with a static
        /// size; name, size, position and gap id are left as they were.
        /// </summary>
        public void Init()
        {
            m_idx = 0;
            m_trans = null;
            m_data = null;
            m_set_value_func = null;
            m_is_static_size = true;
            m_status = ItemStatus.UnInit;
        }
    }

    /// <summary>
    /// Lifecycle of an item. UnInit has not been measured yet. UnValue holds a transform but no
    /// data yet. Using is bound and inside the view. CanReuse is bound but outside the view.
    /// Reusing had its transform taken by another item and needs a new one before it is shown.
    /// </summary>
    enum ItemStatus
    {
        UnInit = 0,
        UnValue,
        Using,
        CanReuse,
        Reusing,
    }

    /// <summary>
    /// Pool of spare transforms, keyed by item name, used when no released item of the same name
    /// can give up its transform.
    /// </summary>
    LYItemPool m_item_pool = new LYItemPool();

    /// <summary>
    /// m_item_list is the live list that layout and binding work on. m_item_temp_list collects
    /// AddItems calls until UpdateView swaps it in.
    /// </summary>
    List<Item> m_item_list = new List<Item>();
    List<Item> m_item_temp_list = new List<Item>();

    /// <summary>
    /// The view rect is enlarged by 600 units along the scroll axis and shifted 150 toward the drag
    /// direction. The stable zone is 300 long and is checked each frame before rebinding.
    /// </summary>
    const int c_view_extra_distance = 600;
    const int c_view_drag_distance = 300;
    const int c_view_offset_distance = 150;

    /// <summary>
    /// m_max_dynamic_idx is the live item count used as the clamp bound for indices. The extreme
    /// index is the furthest item placed from the starting end; the last-extreme copy tells
    /// GetObjectsPanelBounds whether its cache is stale.
    /// </summary>
    int m_max_dynamic_idx = 0;
    int m_generate_place_item_extreme_idx = 0;
    int m_last_generate_place_item_extreme_idx = 0;

    /// <summary>
    /// m_objects_panel_bounds caches the content bounds. m_view_size is the viewport size captured
    /// on a repositioning UpdateView. m_camera_stable_rect is the zone the camera can move in
    /// without a rebind.
    /// </summary>
    Bounds m_objects_panel_bounds;
    Vector3 m_view_size;
    Rect m_camera_stable_rect;
    bool m_cur_drag_forward = false;

    /// <summary>
    /// Index near the middle of the bound range; UpdateItemsView starts its search from here.
    /// </summary>
    int m_view_center_idx = 0;

    Action<bool> m_in_view_callback = null;
    int m_in_view_idx = 0;
    Action<bool> m_on_bottom_press = null;
    Action<bool> m_on_top_press = null;

    public LYListView()
    {
    }

    /// <summary>
    /// Staged items are numbered from the start of the temp list and are not shown until UpdateView
    /// moves them into the live list. Every entry gets the same template name, size mode and
    /// callback.
    /// </summary>
    public void AddItems(string name, bool is_static_size, object[] data_list, Action<Transform, object, int> callback)
    {
        for (int i = 0, imax = data_list.Length; i < imax; ++i)
        {
            object data = data_list[i];
            Item item = new Item();
            item.Init();
            item.m_name = name;
            item.m_data = data;
            item.m_set_value_func = callback;
            item.m_is_static_size = is_static_size;
            item.m_idx = m_item_temp_list.Count;
            m_item_temp_list.Add(item);
        }
    }

    /// <summary>
    /// Appends to the live list at once, so indices continue after the existing items. The items
    /// start UnInit and are placed lazily. Setting the last extreme to -1 makes the next bounds
    /// query measure again.
    /// </summary>
    public void AddExtraItems(string name, bool is_static_size, object[] data_list, Action<Transform, object, int> callback)
    {
        for (int i = 0, imax = data_list.Length; i < imax; ++i)
        {
            object data = data_list[i];
            Item item = new Item();
            item.Init();
            item.m_name = name;
            item.m_data = data;
            item.m_set_value_func = callback;
            item.m_is_static_size = is_static_size;
            item.m_idx = m_item_list.Count;
            m_item_list.Add(item);
        }
        m_max_dynamic_idx = m_item_list.Count;
        m_last_generate_place_item_extreme_idx = -1;
    }

    /// <summary>
    /// Re-binds one item with new data and forces a layout pass through it, so items placed after
    /// it move to fit its new size. Indices at or beyond the count are ignored.
    /// </summary>
    public void UpdateItem(int idx, object data)
    {
        if(m_item_list.Count > idx)
        {
            var item = m_item_list[idx];
            item.m_data = data;
            item.m_status = ItemStatus.UnValue;
            SetItemValue(item);
            // Expects the item to hold a transform at this point. Only the size is read again; the
            // margin and gap id keep their earlier values.
            var render_container = item.m_trans.GetComponent<RenderContainer>();
            item.m_size = render_container.m_size;
            // force makes the layout run even though the target item is already placed.
            GenerateItemsPlace(idx, true);
        }
    }

    /// <summary>
    /// Every bound transform goes back to the pool, then the staged items replace the live list, so
    /// all live items start UnInit.
    /// </summary>
    public override void UpdateView(bool re_position)
    {
        for (int i = m_item_list.Count - 1; i >= 0; --i)
        {
            Transform trans = m_item_list[i].m_trans;
            if (trans != null)
            {
                m_item_pool.AddItem(trans, true);
            }
        }
        m_item_list.Clear();
        m_item_list.AddRange(m_item_temp_list);
        m_item_temp_list.Clear();
        m_max_dynamic_idx = m_item_list.Count;

        SetSpringPosition(false);
        if (re_position)
        {
            // Centres the camera on the viewport, shifted 1500 units along x for each step of
            // m_offset_index. The panel is moved to the same point, so panel-local and camera
            // positions start out equal.
            m_camera_trans.transform.localPosition = ViewportCenter() + new Vector3(1500 * m_offset_index, 0, 0);
            m_objects_panel_trans.localPosition = m_camera_trans.localPosition;

            // m_view_size is only captured here. Layout and the view rect depend on it, so at
            // least one call must pass re_position before items can be placed sensibly.
            m_view_size = ViewportSize();
            if (m_drag_forward)
            {
                m_view_center_idx = 0;
            }
            else
            {
                m_view_center_idx = m_item_list.Count - 1;
            }
        }
        else
        {
            // Keeps the previous centre when the view is not repositioned, clamped in case the new
            // list is shorter.
            m_view_center_idx = Mathf.Clamp(m_view_center_idx, 0, m_max_dynamic_idx - 1);
        }

        if(m_drag_forward)
        {
            m_generate_place_item_extreme_idx = 0;
        }
        else
        {
            m_generate_place_item_extreme_idx = m_item_list.Count - 1;
        }
        // -1 makes the first GetObjectsPanelBounds call measure the new list, as AddExtraItems does.
        m_last_generate_place_item_extreme_idx = -1;

        // first=true takes the drag direction from the base setting, because there is no camera
        // movement yet to derive it from.
        SetItemListByCameraPos(true);

        ImmediateConstrain();

        UpdateScrollBarLengthAndPosition();
        UpdateScrollBar();
        m_can_preview_trans = true;
    }

    /// <summary>
    /// Moves the camera so item idx lines up with the panel origin along the scroll axis. On an
    /// empty list it returns without calling finished.
    /// </summary>
    public void PreviewIndex(int idx, bool immediate, Action finished)
    {
        if (m_item_list.Count <= 0)
        {
            return;
        }
        idx = Mathf.Clamp(idx, 0, m_max_dynamic_idx - 1);

        m_view_center_idx = idx;

        GenerateItemsPlace(idx, false);

        var old_camera_pos = m_camera_trans.localPosition;
        var objects_panel_pos = m_objects_panel_trans.localPosition;

        // Only the scroll-axis coordinate moves; the cross axis stays at the panel's position.
        if (m_dirction == ScrollDirction.Vertical)
        {
            objects_panel_pos.y += m_item_list[idx].m_position.y;
        }
        else if (m_dirction == ScrollDirction.Horizontal)
        {
            objects_panel_pos.x += m_item_list[idx].m_position.x;
        }
        m_camera_trans.localPosition = objects_panel_pos;

        // Each pass may bind and measure more items, which changes the bounds, and the constraint
        // can then move the camera again. The loop repeats until the camera moves less than about
        // 0.3 units between passes, and runs at most 10 times.
        var temp_camera_pos = Vector3.zero;
        int limit = 10;
        do
        {
            temp_camera_pos = m_camera_trans.localPosition;
            SetItemListByCameraPos(false);
            ImmediateConstrain();
            limit--;
        }
        while(limit > 0 && Vector3.SqrMagnitude(temp_camera_pos - m_camera_trans.localPosition) > 0.1f);

        // Immediate mode leaves the camera at the constrained target and calls finished right
        // away.
        if (immediate == true)
        {
            SetSpringPosition(false);
            UpdateScrollBar();
            if (finished != null)
                finished();
        }
        else
        {
            // A move of at most one unit counts as already there, so no spring is started.
            if ((m_camera_trans.localPosition - old_camera_pos).sqrMagnitude <= 1f)
            {
                if (finished != null)
                    finished();
            }
            else
            {
                // Takes the target in world space, then puts the camera back so the spring
                // animates from the old position. LateUpdate rebinds items as the camera travels.
                var target_pos = m_camera_trans.position;

                m_camera_trans.localPosition = old_camera_pos;
                var sp = SpringPosition.Begin(m_camera_trans.gameObject, target_pos, 13f);
                sp.ignoreTimeScale = true;
                sp.worldSpace = true;
                if (finished != null)
                {
                    sp.onFinished = () => { finished(); };
                }
            }
        }
    }

    public override bool CanPreviewTrans()
    {
        return m_can_preview_trans;
    }

    /// <summary>
    /// Items are matched by transform name, so an item that is not in use is first previewed
    /// immediately to give it a transform before it is compared. Returns false and never calls
    /// finished when nothing matches.
    /// </summary>
    public override bool PreviewTrans(string trans_name, bool immediate, System.Action finished)
    {
        int old_center_idx = m_view_center_idx;
        var old_camera_pos = m_camera_trans.localPosition;
        for (int i = 0, imax = m_item_list.Count; i < imax; ++i)
        {
            var item = m_item_list[i];
            if (item.m_status != ItemStatus.Using)
            {
                PreviewIndex(i, true, null);
            }
            if (item.m_trans.name == trans_name)
            {
                // Jumps back to the old centre first, so a non-immediate preview animates from
                // there instead of from the last item scanned.
                PreviewIndex(old_center_idx, true, null);
                PreviewIndex(i, immediate, finished);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Checks whether an item currently bound on screen overlaps the collider-sized rect around the
    /// camera. Unbound or out-of-range indices give false.
    /// </summary>
    public bool IsPreviewIndex(int idx)
    {
        if(m_item_list.Count <= idx)
        {
            return false;
        }
        if(idx < 0)
        {
            return false;
        }

        var item = m_item_list[idx];
        if(item.m_status != ItemStatus.Using)
        {
            return false;
        }

        var rect = new Rect();
        rect.size = m_box_collider.size;
        rect.center = m_camera_trans.localPosition;
        var item_rect = new Rect();
        item_rect.size = item.m_size;
        // Adds the panel offset to the item's transform position to bring it into the camera's
        // space.
        item_rect.center = item.m_trans.localPosition + m_objects_panel_trans.localPosition;

        bool ret = rect.Overlaps(item_rect);
        return ret;
    }

    /// <summary>
    /// Clears the dirty flag on every RenderContainer under this object before the pool takes over
    /// the objects panel.
    /// </summary>
    public override void Start()
    {
        base.Start();

        var list = transform.GetComponentsInChildren<RenderContainer>();
        foreach(RenderContainer rsc in list)
        {
            rsc.m_is_dirty = false;
        }

        m_move_objects_panel = false;
        // The far z value makes the first LateUpdate see a camera move and refresh the scroll bar.
        m_last_camera_pos = new Vector3(0, 0, -10000);

        m_item_pool.Init(m_objects_panel_trans);
    }

    /// <summary>
    /// Scroll bar updates follow any camera move of one unit or more. Items are rebound only when
    /// the camera leaves the stable zone. The last position is recorded after the rebind, so the
    /// rebind's drag direction uses the movement since the previous frame.
    /// </summary>
    protected override void LateUpdate()
    {
        bool set_item_list_by_camera_pos = false;
        if (Vector3.SqrMagnitude(m_last_camera_pos - m_camera_trans.localPosition) >= 1)
        {
            UpdateFloatWindowPosition();
            UpdateScrollBarPosition();
            UpdateScrollBar();
            set_item_list_by_camera_pos = true;
        }

        if (!m_camera_stable_rect.Contains(m_camera_trans.localPosition))
        {
            SetItemListByCameraPos();
        }

        if(set_item_list_by_camera_pos)
        {
            m_last_camera_pos = m_camera_trans.localPosition;
        }

        OnUpdate();
    }

    //设置下拉的时候回调 offset
    public void SetDragBottomCallback(System.Action callback, int distance = 50)
    {
        // Each call replaces the handler of the call before, so the callback fires once per release.
        m_draggable_camera.onPress -= m_on_bottom_press;
        m_on_bottom_press = (bool press) => {
            if(press == false)
            {
                // Offset y + distance must be below zero; with distance 50, an offset y of -80
                // gives -30 and fires.
                if(m_draggable_camera.GetCameraOffset().y + distance < 0)
                {
                    Debug.LogError("--SetDragTopCallback--到底部了");
                    if(callback != null)
                    {
                        callback();
                    }
                }
            }
        };
        m_draggable_camera.onPress += m_on_bottom_press;
    }

    public void SetDragCallback(System.Action cb_in_offset, System.Action cb_out_offset, System.Action cb_refresh, int distance = 50)
    {
        base.SetDragCallback(cb_in_offset, cb_out_offset, cb_refresh, distance);
    }

    //设置下拉的时候回调 offset
    public void SetDragTopCallback(System.Action callback, int distance = 50)
    {
        // Removes the earlier handler, so only the latest top callback stays attached.
        m_draggable_camera.onPress -= m_on_top_press;
        m_on_top_press = (bool press)=>{
            if (press == false)
            {
                // With distance 50, an offset y of 70 gives 20, which is above zero, so it fires.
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
    /// Adds a handler without removing any, so each call attaches one more.
    /// </summary>
    public void SetPressCallback(Action<bool> callback)
    {
        m_draggable_camera.onPress += callback;
    }

    //设置item进入视野回调
    public void SetDragInViewCallback(int idx, Action<bool> callback)
    {
        // A null callback detaches the drag handler; the stored index is still overwritten.
        m_in_view_callback = callback;
        m_in_view_idx = idx;
        if (callback != null)
        {
            // Taken off first, so repeated calls leave the handler on once and it runs once per
            // drag.
            m_draggable_camera.onDrag -= DragInViewCallback;
            m_draggable_camera.onDrag += DragInViewCallback;
        }
        else
        {
            m_draggable_camera.onDrag -= DragInViewCallback;
        }
    }

    /// <summary>
    /// On each drag event, reports whether the watched index is currently visible.
    /// </summary>
    private void DragInViewCallback()
    {
        if(m_in_view_callback != null)
        {
            var b = IsPreviewIndex(m_in_view_idx);
            m_in_view_callback(b);
        }
    }

    /// <summary>
    /// Rebuilds the binding window around the camera. The view rect, in panel-local space, is the
    /// viewport stretched 600 along the scroll axis and shifted 150 ahead in the drag direction.
    /// The stable rect, in camera space, is 300 long and shifted 150 ahead, so moving on in the
    /// same direction leaves it sooner than reversing.
    /// </summary>
    void SetItemListByCameraPos(bool first = false)
    {
        var rect_size = (Vector2)m_view_size;

        var second_rect_size = rect_size;

        var view_extra_offset = Vector2.zero;
        var stable_offset = Vector2.zero;

        var camera_pos = m_camera_trans.localPosition;
        // Movement since the last recorded camera position decides which way the list is moving.
        var delta = (Vector2)(m_camera_trans.localPosition - m_last_camera_pos);

        if(m_dirction == ScrollDirction.Vertical)
        {
            rect_size.y += c_view_extra_distance;
            second_rect_size.y = c_view_drag_distance;
            if(first)
            {
                m_cur_drag_forward = m_drag_forward;
            }
            else
            {
                // Vertically, the list grows toward negative y, so a camera moving down counts as
                // forward.
                m_cur_drag_forward = delta.y < 0;
            }
            view_extra_offset.y = m_cur_drag_forward ? -c_view_offset_distance : c_view_offset_distance;
            stable_offset.y = m_cur_drag_forward ? -second_rect_size.y / 2 : second_rect_size.y / 2;
        }
        else if(m_dirction == ScrollDirction.Horizontal)
        {
            rect_size.x += c_view_extra_distance;
            second_rect_size.x = c_view_drag_distance;
            if(first)
            {
                m_cur_drag_forward = m_drag_forward;
            }
            else
            {
                // Horizontally, the list grows toward positive x, so a camera moving right counts
                // as forward.
                m_cur_drag_forward = delta.x > 0;
            }
            view_extra_offset.x = m_cur_drag_forward ? c_view_offset_distance : -c_view_offset_distance;
            stable_offset.x = m_cur_drag_forward ? second_rect_size.x / 2 : -second_rect_size.x / 2;
        }

        var rect = new Rect();
        rect.size = rect_size;
        // Subtracting the panel position converts the camera position into panel-local space,
        // where the item positions live.
        rect.center = (Vector2)(camera_pos - m_objects_panel_trans.localPosition) + view_extra_offset;

        m_camera_stable_rect.size = second_rect_size;
        m_camera_stable_rect.center = (Vector2)camera_pos + stable_offset;

        if (m_item_list.Count > 0)
        {
            // Release must run before binding. SetViewRectItem treats any item still marked Using
            // as visible without testing it.
            SetAllCanReuseItem(rect);
            UpdateItemsView(rect);
        }
        m_item_pool.SetOtherDeactive();

        m_last_camera_pos = camera_pos;
    }

    /// <summary>
    /// Binds the visible items, starting from the current centre and walking outward. It then
    /// re-centres on the middle of the range it found. The outward walks stop at the first item
    /// that misses the rect, so the range assumes visible items are consecutive.
    /// </summary>
    void UpdateItemsView(Rect view_rect)
    {
        if (m_item_list[m_view_center_idx].m_status == ItemStatus.UnInit)
        {
            GenerateItemsPlace(m_view_center_idx);
        }

        int min_idx = 0;
        int max_idx = m_item_list.Count - 1;

        var center_item = m_item_list[m_view_center_idx];
        var center_rect = new Rect();
        center_rect.size = center_item.m_size;
        center_rect.center = center_item.m_position;
        // When the old centre is off screen, for example after a large jump, a full scan from the
        // start finds the first and last items that overlap.
        if (view_rect.Overlaps(center_rect))
        {
            for (int i = m_view_center_idx; i >= 0; --i)
            {
                if (SetViewRectItem(view_rect, i) == false)
                {
                    min_idx = i;
                    break;
                }
            }
            for (int i = m_view_center_idx, imax = m_item_list.Count; i < imax; ++i)
            {
                if (SetViewRectItem(view_rect, i) == false)
                {
                    max_idx = i;
                    break;
                }
            }
        }
        else
        {
            // Here -1 means not found yet. If nothing after the first hit misses, the range runs
            // to the last item.
            min_idx = -1;
            max_idx = -1;
            for (int i = 0, imax = m_item_list.Count; i < imax; ++i)
            {
                if (SetViewRectItem(view_rect, i))
                {
                    if (min_idx == -1)
                    {
                        min_idx = i;
                    }
                }
                else
                {
                    if (min_idx != -1 && max_idx == -1)
                    {
                        max_idx = i - 1;
                        break;
                    }
                }
            }
            if(max_idx == -1)
            {
                max_idx = m_item_list.Count - 1;
            }
        }

        // The centre is the integer midpoint. For example, bounds 3 and 10 give 6, the start for
        // the next update.
        m_view_center_idx = (min_idx + max_idx) / 2;
    }
    
    /// <summary>
    /// Returns whether the item is visible and makes sure it is bound if so. UnInit items are
    /// placed first so they have a size and position to test.
    /// </summary>
    bool SetViewRectItem(Rect view_rect, int idx)
    {
        bool ret = false;
        Item item = m_item_list[idx];

        // Using is trusted without a test, because SetAllCanReuseItem has already demoted
        // off-screen items.
        if(item.m_status == ItemStatus.Using)
        {
          ret = true;
        }
        else
        {
            if (item.m_status == ItemStatus.UnInit)
            {
                GenerateItemsPlace(idx);
            }

            var item_rect = new Rect();
            item_rect.size = item.m_size;
            item_rect.center = item.m_position;

            if (view_rect.Overlaps(item_rect))
            {
                // A CanReuse item that overlaps still has its own transform and data, so it is
                // only marked Using again without calling SetItemValue.
                if(item.m_status == ItemStatus.Reusing)
                {
                    item.m_trans = GetItemTrans(item.m_name);
                }

                if (item.m_status == ItemStatus.UnValue || item.m_status == ItemStatus.Reusing)
                {
                    SetItemValue(item);
                    //设置trans的位置才正确
                    item.m_trans.localPosition = item.m_position;
                }
                item.m_status = ItemStatus.Using;
                ret = true;
            }
        }
        return ret;
    }

    /// <summary>
    /// Places items from the starting end through five items past idx in the drag direction. Each
    /// call redoes the whole span from that end and moves any bound transforms to match.
    /// </summary>
    void GenerateItemsPlace(int idx, bool force = false)
    {
        if (m_drag_forward)
        {
            GenerateItemsPlaceWhenDragForward(idx + 5, force);
        }
        else
        {
            GenerateItemsPlaceWhenDragBackward(idx - 5, force);
        }
    }

    /// <summary>
    /// Flows items from the viewport's top-left corner, left to right, wrapping to a lower row in
    /// vertical mode. space_stack holds candidate top-left corners and the top one is tried first.
    /// </summary>
    void GenerateItemsPlaceWhenDragForward(int idx, bool force)
    {
        idx = Mathf.Clamp(idx, 0, m_item_list.Count - 1);
        // Returns early when the target is already placed, so calls made during binding usually
        // cost nothing.
        if (m_item_list[idx].m_status != ItemStatus.UnInit && !force)
        {
            return;
        }
        m_generate_place_item_extreme_idx = Mathf.Max(m_generate_place_item_extreme_idx, idx);

        // Gives the top-left corner of the viewport, in the same centred space as the item
        // positions.
        Vector3 init_pos = new Vector3(m_view_size.x * -0.5f, m_view_size.y * 0.5f, 0);
        var space_stack = new Stack<Vector2>();
        space_stack.Push(init_pos);

        // Holds the bottom of the previous item in the current row. float.MinValue means a new row
        // has just started.
        Vector2 min_down_space = new Vector2(init_pos.x, float.MinValue);

        string cur_gap_id = string.Empty;
        bool cur_item_need_gap = false;

        for (int i = 0; i <= idx; ++i)
        {
            var item = m_item_list[i];

            Vector3 item_position = Vector3.zero;
            if (item.m_status == ItemStatus.UnInit)
            {
                item = SetVirtualItem(i);
            }

            Vector2 item_margin = item.m_margin;
            Vector2 rect_size = item.m_size;

            // The first item in a horizontal list gets no leading horizontal margin.
            if (i == 0 && m_dirction == ScrollDirction.Horizontal)
            {
                item_margin.x = 0;
            }
      
            Vector2 pop_top = Vector2.zero;
            while (space_stack.Count > 0)
            {
                pop_top = space_stack.Peek();
                space_stack.Pop();
                // Vertical mode checks the width left to the right edge. For example, with a view
                // 600 wide and items 200 wide, slots at x -300, -100 and 100 fit, while the slot
                // at 300 leaves 0, so the fourth item wraps. Horizontal mode always takes the top
                // slot.
                if(m_dirction == ScrollDirction.Horizontal || Mathf.RoundToInt(m_view_size.x * 0.5f - pop_top.x) >= Mathf.RoundToInt(rect_size.x + item_margin.x))
                {
                    if (cur_item_need_gap)
                    {
                        // The vertical margin between blocks comes from the gap ids of the item
                        // before and this one, only after a wrap has happened; items on the first
                        // row get no vertical margin.
                        LYUI.GetBlockSpacingInfo(cur_gap_id, item.m_gap_id, ref item_margin.y);
                    }
                    else
                    {
                        item_margin.y = 0;
                    }
                    item_position = RenderUtil.GetContainerPosition(pop_top, rect_size, item_margin);
                    break;
                }
                else
                {
                    // A slot that is too narrow is dropped and the next, lower slot is tried,
                    // which starts a new row and turns on block spacing.
                    min_down_space = new Vector2(pop_top.x, float.MinValue);
                    cur_item_need_gap = true;
                }
            }

            item.m_position = item_position;
            if (item.m_trans != null)
            {
                item.m_trans.localPosition = item.m_position;
            }

            //将新的下方边界放入栈中,对于栈进行精简判断
            float new_down_y = pop_top.y - (rect_size.y + item_margin.y);
            // Slots higher than the new item's bottom are covered by it and removed. The new lower
            // slot takes the leftmost x among them, so the next row starts under the covered area.
            float new_left_x = pop_top.x;
            while(space_stack.Count > 0)
            {
                Vector2 test_pos = space_stack.Peek();
                if (test_pos.y - new_down_y > 0.001f)
                {
                    new_left_x = test_pos.x;
                    space_stack.Pop();
                }
                else
                {
                    break;
                }
            }
            // The lower slot is pushed only when this item ends higher than the one before it in
            // the row, so a row with shorter items to the right does not add duplicate slots.
            if(new_down_y -  min_down_space.y > 0.001f)
            {
                space_stack.Push(new Vector2(new_left_x, new_down_y));
            }
            // Pushed last so the next item first tries the space directly to the right of this
            // one.
            space_stack.Push(new Vector2(pop_top.x + rect_size.x + item_margin.x, pop_top.y));

            min_down_space = new Vector2(pop_top.x + rect_size.x + item_margin.x, new_down_y);
            cur_gap_id = item.m_gap_id;
        }

    }

    /// <summary>
    /// Mirror of forward placement: it runs from the last item down to idx, starting at the
    /// viewport's bottom-right corner and moving left and upward. Slot y values grow instead of
    /// shrink.
    /// </summary>
    void GenerateItemsPlaceWhenDragBackward(int idx, bool force)
    {
        var last_item_idx = m_item_list.Count - 1;
        idx = Mathf.Clamp(idx, 0, last_item_idx);
        if(m_item_list[idx].m_status != ItemStatus.UnInit && !force)
        {
            return;
        }
        m_generate_place_item_extreme_idx = Mathf.Min(m_generate_place_item_extreme_idx, idx);

        Vector3 init_pos = new Vector3(m_view_size.x * 0.5f, m_view_size.y * -0.5f, 0);
        var space_stack = new Stack<Vector2>();
        space_stack.Push(init_pos);

        Vector2 min_down_space = new Vector2(init_pos.x, float.MinValue);

        string cur_gap_id = string.Empty;
        bool cur_item_need_gap = false;

        for (int i = last_item_idx; i >= idx; --i)
        {
            var item = m_item_list[i];

            Vector3 item_position = Vector3.zero;
            if (item.m_status == ItemStatus.UnInit)
            {
                item = SetVirtualItem(i);
            }

            Vector2 item_margin = item.m_margin;
            Vector2 rect_size = item.m_size;

            if (i == last_item_idx && m_dirction == ScrollDirction.Horizontal)
            {
                item_margin.x = 0;
            }

            Vector2 pop_top = Vector2.zero;
            while (space_stack.Count > 0)
            {
                pop_top = space_stack.Peek();
                space_stack.Pop();
                // The width check measures from the left edge, since slots move toward negative x.
                if (m_dirction == ScrollDirction.Horizontal || Mathf.RoundToInt(m_view_size.x * 0.5f + pop_top.x) >= Mathf.RoundToInt(rect_size.x + item_margin.x))
                {
                    if (cur_item_need_gap)
                    {
                        // Laid out upward, so this item is the upper block and the one placed
                        // before it the lower.
                        LYUI.GetBlockSpacingInfo(item.m_gap_id, cur_gap_id, ref item_margin.y);
                    }
                    else
                    {
                        item_margin.y = 0;
                    }
                    // The slot is the item's bottom-right corner, so the centre is half a size
                    // left and up from it, plus the margins.
                    item_position.x = pop_top.x - rect_size.x * 0.5f - item_margin.x;
                    item_position.y = pop_top.y + rect_size.y * 0.5f + item_margin.y;
                    item_position.z = 0;
                    break;
                }
                else
                {
                    min_down_space = new Vector2(pop_top.x, float.MinValue);
                    cur_item_need_gap = true;
                }
            }

            item.m_position = item_position;
            if (item.m_trans != null)
            {
                item.m_trans.localPosition = item.m_position;
            }

            //将新的下方边界放入栈中,对于栈进行精简判断
            float new_down_y = pop_top.y + (rect_size.y + item_margin.y);
            float new_left_x = pop_top.x;
            while (space_stack.Count > 0)
            {
                Vector2 test_pos = space_stack.Peek();
                // Slots lower than the new item's top are removed, mirroring the forward
                // comparison.
                if (new_down_y - test_pos.y > 0.001f)
                {
                    new_left_x = test_pos.x;
                    space_stack.Pop();
                }
                else
                {
                    break;
                }
            }
            if (new_down_y - min_down_space.y > 0.001f)
            {
                space_stack.Push(new Vector2(new_left_x, new_down_y));
            }
            // The next item first tries the space directly to the left.
            space_stack.Push(new Vector2(pop_top.x - (rect_size.x + item_margin.x), pop_top.y));
            min_down_space = new Vector2(pop_top.x - (rect_size.x + item_margin.x), new_down_y);
            cur_gap_id = item.m_gap_id;
        }
    }

    /// <summary>
    /// Measures an unplaced item. A dynamic-size item is filled with its data so its
    /// RenderContainer reports its real size, and is left CanReuse. A static-size item keeps its
    /// template's size and waits as UnValue. Getting a transform here can take one away from
    /// another released item.
    /// </summary>
    Item SetVirtualItem(int idx)
    {
        Item item = m_item_list[idx];
        if (item.m_status == ItemStatus.UnInit)
        {
            if (item.m_trans == null)
            {
                item.m_trans = GetItemTrans(item.m_name);
            }
            if (item.m_is_static_size == false)
            {
                SetItemValue(item);
                item.m_status = ItemStatus.CanReuse;
            }
            else
            {
                item.m_status = ItemStatus.UnValue;
            }
            var render_container = item.m_trans.GetComponent<RenderContainer>();
            item.m_size = render_container.m_size;
            item.m_margin = render_container.m_margin;
            item.m_gap_id = render_container.m_id;
        }
        return item;
    }

    /// <summary>
    /// Pushes the item's data into its transform and refreshes the UI tree straight away, so the
    /// size can be read right after the call. Items without a callback are left untouched.
    /// </summary>
    void SetItemValue(Item item)
    {
        if (item.m_set_value_func != null)
        {
            item.m_set_value_func(item.m_trans, item.m_data, item.m_idx);

            var tree = RenderUtil.GenerateRenderTree(item.m_trans);
            RenderUtil.SetRenderTreeDirty(tree);
            //注意ScrollRect的布局设置了immediate = false
            //这里需要立刻刷新一下tween，否则在PreviewIdx的时候无法实时获得TextMeshPro宽高
            RenderUtil.UpdateUI(tree, false);
        }
    }

    /// <summary>
    /// Demotes bound items that no longer overlap the view rect. They keep their transforms until
    /// GetItemTrans takes them.
    /// </summary>
    void SetAllCanReuseItem(Rect view_rect)
    {
        for (int i = 0, imax = m_item_list.Count; i < imax; ++i)
        {
            var item = m_item_list[i];
            if (item.m_status == ItemStatus.Using)
            {
                var item_rect = new Rect();
                item_rect.size = item.m_size;
                item_rect.center = item.m_position;
                if (!view_rect.Overlaps(item_rect))
                {
                    item.m_status = ItemStatus.CanReuse;
                }
            }
        }
    }

    /// <summary>
    /// Takes a transform from a released item with the same name first, marking that item Reusing
    /// so it gets a new one if it comes back into view. Only when no such item exists is the pool
    /// asked.
    /// </summary>
    Transform GetItemTrans(string name)
    {
        Transform trans = null;
        for (int i = 0, imax = m_item_list.Count; i < imax; ++i)
        {
            // The scan starts at the end the camera is moving away from, so transforms are taken
            // from items left behind rather than from items about to appear.
            int idx = m_cur_drag_forward ? i : imax - 1 - i;
            Item item = m_item_list[idx];
            if (item.m_status == ItemStatus.CanReuse || item.m_status == ItemStatus.UnValue)
            {
                if (item.m_name == name)
                {
                    trans = item.m_trans;
                    item.m_status = ItemStatus.Reusing;
                    item.m_trans = null;
                    break;
                }
            }
        }
        if (trans == null)
        {
            trans = m_item_pool.GetItem(name);
        }

        return trans;
    }

    protected override Bounds GetObjectsPanelBounds()
    {
        // Bounds are recalculated only when the placed range has grown; UpdateView and
        // AddExtraItems set the last index to -1 to force this.
        if (m_generate_place_item_extreme_idx != m_last_generate_place_item_extreme_idx)
        {
            m_last_generate_place_item_extreme_idx = m_generate_place_item_extreme_idx;
            var items_bounds = CalculateItemsBounds();

            // Item positions are in panel-local space. The centre is moved into the panel parent's
            // space, where the base class compares it with the camera.
            m_objects_panel_bounds = new Bounds(
                m_objects_panel_trans.parent.InverseTransformPoint(m_objects_panel_trans.TransformPoint(items_bounds.center)),
                items_bounds.size);
        }
        return m_objects_panel_bounds;
    }

    /// <summary>
    /// Estimates the content bounds from the placed span only. It measures from the first to the
    /// last placed item, then scales the extent along the scroll axis by the total count over the
    /// placed count. The result is anchored at the end where placement started.
    /// </summary>
    Bounds CalculateItemsBounds()
    {
        Vector3 left_corner = Vector3.zero;
        Vector3 right_corner = Vector3.zero;
        Vector3 center = Vector3.zero;
        Vector3 size = Vector3.zero;

        if (m_item_list.Count > 0)
        {
            Item first_item = null;
            Item last_item = null;
            int placed_count = 0;
            if (m_drag_forward)
            {
                first_item = m_item_list[0];
                last_item = m_item_list[m_generate_place_item_extreme_idx];
                placed_count = m_generate_place_item_extreme_idx + 1;
            }
            else
            {
                first_item = m_item_list[m_generate_place_item_extreme_idx];
                last_item = m_item_list[m_item_list.Count - 1];
                placed_count = m_item_list.Count - m_generate_place_item_extreme_idx;
            }

            // The top-left corner includes the first item's horizontal margin. The bottom-right
            // corner includes the last item's vertical margin.
            left_corner = first_item.m_position + new Vector3(-first_item.m_size.x * 0.5f - first_item.m_margin.x, first_item.m_size.y * 0.5f, 0);
            right_corner = last_item.m_position + new Vector3(last_item.m_size.x * 0.5f, - last_item.m_size.y * 0.5f - last_item.m_margin.y, 0);

            size = new Vector3(right_corner.x - left_corner.x, left_corner.y - right_corner.y, 0);

            // For example, 100 items with 20 placed give a ratio of 5, so a measured height of
            // 1000 becomes an estimated 5000.
            float ratio = m_item_list.Count * 1f / placed_count;
            if (m_dirction == ScrollDirction.Horizontal)
            {
                size = new Vector3(size.x * ratio, size.y, 0);
            }
            else
            {
                size = new Vector3(size.x, size.y * ratio, 0);
            }
            // Forward lists grow down and right from the top-left corner; backward lists grow up
            // and left from the bottom-right.
            if(m_drag_forward)
            {
                center = left_corner + new Vector3(size.x * 0.5f, -size.y * 0.5f, 0);
            }
            else
            {
                center = right_corner + new Vector3(-size.x * 0.5f, size.y * 0.5f, 0);
            }
        }

        return new Bounds(center, size);
    }

    //-------------editor-------------
    [NoToLuaAttribute]
    public void SetEditorItems(string items)
    {
        // An empty value becomes one item for each child of the objects panel, written as
        // "1:1,2:1,..." with 1-based child numbers.
        if(string.IsNullOrEmpty(items))
        {
            var str_list = new List<string>();
            for (int i = 0; i < m_objects_panel_trans.childCount; ++i)
            {
                str_list.Add(string.Empty + (i + 1) + ":" + 1);
            }
            items = string.Join(",", str_list.ToArray());
        }
        m_editor_item_str_list = items;
    }

    [NoToLuaAttribute]
    public void UseEditorItems(Action<Transform, object, int> call_back)
    {
        // Replaces any staged items. UpdateView is still needed to show them.
        m_item_temp_list.Clear();

        // Each comma-separated entry is "child number:count". It adds count static-size items with
        // null data, named after that child. Malformed numbers make int.Parse throw.
        string[] item_str_array = m_editor_item_str_list.Split(',');
        foreach (var item in item_str_array)
        {
            string[] info = item.Split(':');
            int idx = int.Parse(info[0]) - 1;
            int count = int.Parse(info[1]);
            AddItems(m_objects_panel_trans.GetChild(idx).name, true, new object[count], call_back);
        }
    }

    /// <summary>
    /// Serialized item spec that SetEditorItems writes and UseEditorItems reads.
    /// </summary>
    [SerializeField]
    string m_editor_item_str_list;
}
