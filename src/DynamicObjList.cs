/*
 * Scrolls a list of UI items inside a clipped view by moving an NGUI draggable camera over them
 * instead of moving the items. Init collects template items into a DynamicItemPool, and
 * CreateCamera builds the camera, its viewport corner markers and its drag collider from the
 * root's BoxCollider. In the fixed mode, GopInstantiate lays out a set number of copies on a grid.
 * In the dynamic mode, SetDynamic and then SetLayerMaxIdx give each row a pool name, and
 * ReOrderByCamera takes rows from the pool as they near the view and returns them when they leave;
 * DynamicList drives it every LateUpdate while the camera is dragged. DragReleaseItem polls the
 * camera offset to report pulls past the list bottom.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class DynamicObjList
{
    public struct Item
    {
        public string m_name;
        public int m_height;
        public int m_width;
        public int m_line_num;
    }

    public enum ScrollDirection
    {
        Horizontal = 0,
        Vertical = 1,
        none = 2
    };

    /// <summary>
    /// Viewport corners in the root's local space; CenterLocalPos and ViewSize are computed from
    /// these two only.
    /// </summary>
    public GameObject m_top_left;
    public GameObject m_button_right;

    UIPanel cur_panel;
    ScrollDirection m_direction;
    Transform cur_dragable_camera;
    public UIDraggableCamera cur_dragable_camera_sp;
    public Transform cur_parent;
    public Transform m_cur_root;

    GameObject instantiate_obj;
    string instantiate_obj_name;
    float create_item_height;
    float create_item_width;
    int create_item_line_num;
    bool has_pos_init = false;

    /// <summary>
    /// Items currently placed under cur_parent; in dynamic mode their order is arbitrary, and
    /// m_idx_list tells which row each slot shows.
    /// </summary>
    List<Transform> create_item_list = new List<Transform>();

    string dragable_camera_prefab = "prefab/ui/scroll_view_camera_tmp";

    List<UIDragCamera> m_drag_contents = new List<UIDragCamera>();

    CameraQueueObj m_cur_queue_obj;

    static float range = 150;


    private int m_item_num = 0;
    private Vector3 StartPos
    {
        get { return CenterLocalPos(); }
    }
    private Vector3 m_size_bc
    {
        get { return ViewSize(); }
    }

    DynamicItemPool m_item_pool = new DynamicItemPool();

    /// <summary>
    /// Children named drag_item, kept out of the pool; in dynamic mode the first one is shown after
    /// the last row.
    /// </summary>
    List<Transform> other_item_list = new List<Transform>();
    struct IdxToList
    {
        public int m_idx;
        public int m_list_idx;
    }
    /// <summary>
    /// One entry per create_item_list slot, pairing its row index (m_idx, -1 when none) with the
    /// slot (m_list_idx); ResetIdxList rebuilds it whenever slots shift.
    /// </summary>
    BetterList<IdxToList> m_idx_list = new BetterList<IdxToList>();

    bool m_is_dynamic = false;
    int m_dy_item_size = 0;
    /// <summary>
    /// Pool key for each row, one entry per row; its count is stored in m_max_dynamic_idx.
    /// </summary>
    List<string> m_tran_name_list;
    List<float> m_tran_pos_list = new List<float>();
    List<Bounds> m_tran_bound_list = new List<Bounds>();
    int m_max_dynamic_idx = 0;
    /// <summary>
    /// Called to fill an item with the data of row realIndex; the footer item receives the row
    /// count as its index.
    /// </summary>
    public delegate void OnInitializeItem(Transform go, int realIndex);
    public OnInitializeItem SetItemValue;
    bool m_has_item_init = false;
    bool is_draging = false;
    /// <summary>
    /// Extra margin kept above and below the view when deciding which rows to show; zero means it
    /// is recomputed as a quarter of the view height.
    /// </summary>
    float m_camera_distance;

    /// <summary>
    /// Midpoint of the two corner markers, with z dropped; corners at (-200, 300) and (200, -300)
    /// give (0, 0). UpdateCamera moves the camera here when re-positioning.
    /// </summary>
    public Vector3 CenterLocalPos()
    {
        Vector3 dif = (m_top_left.transform.localPosition + m_button_right.transform.localPosition) / 2;
        return new Vector3(dif.x, dif.y, 0);
    }

    /// <summary>
    /// Width grows to the right and height grows downward from top_left, so the corners above give
    /// (400, 600, 0); a swapped pair gives negative sizes.
    /// </summary>
    public Vector3 ViewSize()
    {
        Vector3 top = m_top_left.transform.localPosition;
        Vector3 right = m_button_right.transform.localPosition;
        Vector3 siz = new Vector3(right.x - top.x, top.y - right.y, 0);
        return siz;
    }

    /// <summary>
    /// Every child of parent except those named drag_item goes into the pool, and the last such
    /// child becomes the template that GopInstantiate copies. height, width and line_num set its
    /// grid cell. The camera is created under panel.
    /// </summary>
    public void Init(Transform panel, Transform parent, float height = 0, float width = 0, int line_num = 1, ScrollDirection cur_direction = ScrollDirection.Vertical, bool force_bounds = false)
    {
        m_cur_root = panel;
        cur_parent = parent;
        m_item_pool.Init(null);
        if (parent.childCount > 0)
        {
            for (int i = 0; i < parent.childCount; i++)
            {
                Transform item = parent.GetChild(i);
                if (item.name.Equals("drag_item"))
                {
                    other_item_list.Add(item);
                    continue;
                }
                instantiate_obj = item.gameObject;
                instantiate_obj_name = item.name;
                m_item_pool.AddItem(item, false);
            }
        }
        else
        {
            Debug.LogError("Init Error! " + parent.name + " has no child!");
        }
        create_item_line_num = line_num;
        create_item_height = height;
        create_item_width = width;
        m_direction = cur_direction;
        cur_dragable_camera = CreateCamera(panel, cur_direction);
        if (cur_dragable_camera == null)
        {
            Debug.Log("[init scroll_view_camera err].");
        }
        // Drag limits are computed from parent's contents, so items added under it extend the
        // scroll range.
        cur_dragable_camera_sp.rootForBounds = parent;
        m_cur_queue_obj = new CameraQueueObj();
    }
    /// <summary>
    /// Puts the given items under parent at unit scale and into the pool, but sets no template or
    /// cell size; GopInstantiate needs the template that only the other Init sets.
    /// </summary>
    public void Init(Transform panel, Transform parent, List<Transform> item_list, int line_num = 1, ScrollDirection cur_direction = ScrollDirection.Vertical)
    {
        m_cur_root = panel;
        cur_parent = parent;
        m_item_pool.Init(null);
        if (item_list.Count > 0)
        {
            for (int i = 0; i < item_list.Count; i++)
            {
                Transform item = item_list[i];
                item.parent = cur_parent;
                item.localScale = Vector3.one;
                m_item_pool.AddItem(item, false);
            }
        }
        else
        {
            Debug.LogError("Init Error! " + parent.name + " has no child!");
        }
        create_item_line_num = line_num;
        m_direction = cur_direction;
        cur_dragable_camera = CreateCamera(panel, cur_direction);
        if (cur_dragable_camera == null)
        {
            Debug.Log("[init scroll_view_camera err].");
        }
        cur_dragable_camera_sp.rootForBounds = parent;
        m_cur_queue_obj = new CameraQueueObj();
    }

    /// <summary>
    /// Adds more items to the pool after Init, reparented and rescaled the same way as in the list
    /// Init.
    /// </summary>
    public void AddItemToPool(List<Transform> item_list)
    {
        if (item_list.Count > 0)
        {
            for (int i = 0; i < item_list.Count; i++)
            {
                Transform item = item_list[i];
                item.parent = cur_parent;
                item.localScale = Vector3.one;
                m_item_pool.AddItem(item, false);
            }
        }
        else
        {
            Debug.LogError("Init Error!  has no child!");
        }
    }

    /// <summary>
    /// Instantiates the camera prefab, names it after root, restricts dragging to one axis and
    /// parents it, inactive, under root; GopInstantiate or UpdateCamera switches it on later.
    /// </summary>
    Transform CreateCamera(Transform root, ScrollDirection cur_direction = ScrollDirection.Vertical)
    {
        GameObject obj = UnityEngine.GameObject.Instantiate((GameObject)(ResourceManager.Load(dragable_camera_prefab, null)));
        cur_dragable_camera = obj.transform;
        if (cur_dragable_camera == null)
        {
            Debug.Log("[scroll_view_camera load fail].");
            return null;
        }
        cur_dragable_camera.name = root.name + "_scroll_camera";
        cur_dragable_camera_sp = cur_dragable_camera.GetComponent<UIDraggableCamera>();
        UiUtil.SetUICameraLayer(cur_dragable_camera.gameObject, root.gameObject.layer);
        // scale masks the drag delta per axis: (0, 1) lets only vertical drags move the camera,
        // (1, 0) only horizontal ones, and none blocks both.
        if (cur_direction == ScrollDirection.Vertical)
        {
            cur_dragable_camera_sp.scale = new Vector2(0, 1);
        }
        else if (cur_direction == ScrollDirection.Horizontal)
        {
            cur_dragable_camera_sp.scale = new Vector2(1, 0);
        }
        else
        {
            cur_dragable_camera_sp.scale = Vector2.zero;
        }

        cur_dragable_camera.transform.parent = root;
        cur_dragable_camera.transform.localScale = Vector3.one;
        cur_dragable_camera.gameObject.SetActive(false);
        UIViewport port = cur_dragable_camera.GetComponent<UIViewport>();
        BoxCollider col = root.GetComponent<BoxCollider>();
        // The collider, viewport source and corner markers are set up only when root has a
        // BoxCollider; without one, m_top_left and m_button_right keep whatever was assigned to
        // them.
        if (col != null)
        {
            // The camera starts at the collider's center and gets a collider of the same size,
            // placed 10 units forward.
            cur_dragable_camera.transform.localPosition = new Vector3(col.center.x, col.center.y, 0);
            //add collider
            BoxCollider new_col = cur_dragable_camera.gameObject.AddComponent<BoxCollider>();
            new_col.center = Vector3.forward * 10;
            new_col.size = col.size;
            port.sourceCamera = UICameraManeger.GetInstance().GetUICamera();
            if (port.sourceCamera == null)
            {
                Debug.Log("[important err.view port camera null]");
                return null;
            }
            // Negative sizes are made positive, so the corner math below always puts top_left up
            // and to the left of bottom_right.
            col.size = new Vector2(Mathf.Abs(col.size.x), Mathf.Abs(col.size.y));


            m_top_left = new GameObject("top_left");
            m_top_left.transform.parent = root;
            m_top_left.transform.localScale = Vector3.one;
            // For a collider centered at (0, 0) with size (400, 600), the corners land at (-200,
            // 300) and (200, -300) in root space; TransformPoint converts them to world positions.
            m_top_left.transform.position = root.TransformPoint(col.center + new Vector3((-col.size.x) / 2, (col.size.y) / 2, 0));
            port.topLeft = m_top_left.transform;

            m_button_right = new GameObject("bottom_right");
            m_button_right.transform.parent = root;
            m_button_right.transform.localScale = Vector3.one;
            m_button_right.transform.position = root.TransformPoint(col.center + new Vector3((col.size.x) / 2, (-col.size.y) / 2, 0));
            port.bottomRight = m_button_right.transform;
            // Root's collider is destroyed once its center and size have been copied to the camera
            // and the markers.
            UnityEngine.GameObject.Destroy(col);
        }
        UICamera.ReSortCamera();
        return cur_dragable_camera.transform;
    }

    /// <summary>
    /// Fixed-count mode: earlier copies are reused by index, and the template is instantiated only
    /// for the shortfall, so repeated calls never destroy items and extra copies are just hidden.
    /// need_list is cleared and then receives the need_num active items in order.
    /// </summary>
    [LuaInterface.NoToLua]
    public void GopInstantiate(int need_num, ref List<Transform> need_list, bool re_position = true, bool is_muti_camera = false)
    {
        UpdateCamera(re_position, is_muti_camera);
        need_list.Clear();
        // The camera is shown only when there is something to scroll; a count of zero hides it.
        if (need_num > 0)
        {
            cur_dragable_camera.gameObject.SetActive(true);
        }
        else
        {
            cur_dragable_camera.gameObject.SetActive(false);
        }
        Transform go = null;
        int created_count = create_item_list.Count;

        for (int i = 0; i < need_num; i++)
        {
            if (i < created_count)
            {
                go = create_item_list[i];
            }
            else
            {
                go = UnityEngine.GameObject.Instantiate(instantiate_obj).transform;
                create_item_list.Add(go);
            }
            Util.SetLayer(go.gameObject, cur_parent.gameObject.layer);
            go.parent = cur_parent;
            go.name = instantiate_obj_name;
            go.localScale = Vector3.one;
            // Grid slot: the column is i % line_num and the row is i / line_num, with y at the
            // row's center below zero. With line_num 2, width 100 and height 50, item 3 sits at
            // (100, -75).
            go.localPosition = new Vector3(i % create_item_line_num * create_item_width, -(i / create_item_line_num + 0.5f) * create_item_height, 0);
            go.localEulerAngles = Vector3.zero;
            // Every collider in the item gets a UIDragCamera pointed at this camera, so dragging
            // over an item scrolls the list.
            m_drag_contents.Clear();
            GetAllDragContents(go, ref m_drag_contents);
            for (int j = 0, length = m_drag_contents.Count; j < length; j++)
            {
                m_drag_contents[j].draggableCamera = cur_dragable_camera_sp;
            }
            Util.SetActive(go, true);
            need_list.Add(go);
        }


        // Copies beyond need_num are renamed to the template name and hidden, kept for a later
        // call that needs more items.
        for (int i = need_num, length = create_item_list.Count; i < length; i++)
        {
            create_item_list[i].name = instantiate_obj_name;
            Util.SetActive(create_item_list[i], false);
        }
        m_item_num = need_num;
        m_drag_contents.Clear();

        // Only the first call moves cur_parent. It cancels the template's bounds-center offset and
        // adds the camera's y plus half the view height, which lines the grid's origin up with the
        // top edge of the view.
        if (!has_pos_init)
        {
            has_pos_init = true;
            Vector3 temp = cur_parent.localPosition;
            Bounds bound = NGUIMath.CalculateRelativeWidgetBounds(instantiate_obj.transform);
            Vector3 center = bound.center;
            temp.y = -center.y;
            temp.y = temp.y + (cur_dragable_camera.transform.localPosition.y + m_size_bc.y / 2);
            cur_parent.localPosition = temp;
        }
    }
    /// <summary>
    /// Same as GopInstantiate, but returns a new list instead of filling a ref argument;
    /// GopInstantiate itself is marked NoToLua.
    /// </summary>
    public List<Transform> LuaInstantiate(int need_num, bool re_position = true, bool is_muti_camera = false)
    {
        List<Transform> res_list = new List<Transform>();
        GopInstantiate(need_num, ref res_list, re_position, is_muti_camera);
        return res_list;
    }
    /// <summary>
    /// Depth-first walk that collects a UIDragCamera from every transform with a BoxCollider,
    /// adding the component where it is missing; res_list is appended to and not cleared, so
    /// callers clear it first.
    /// </summary>
    static void GetAllDragContents(Transform go, ref List<UIDragCamera> res_list)
    {
        BoxCollider col = go.GetComponent<BoxCollider>();
        if (col)
        {
            UIDragCamera cb = go.GetComponent<UIDragCamera>();
            if (cb == null)
            {
                cb = go.gameObject.AddComponent<UIDragCamera>();
            }
            res_list.Add(cb);
        }

        for (int i = 0, length = go.childCount; i < length; i++)
        {
            GetAllDragContents(go.GetChild(i), ref res_list);
        }
    }
    /// <summary>
    /// Switches to dynamic rows: init fills each row, and a DynamicList on the root (reused if
    /// present) calls OnUpdate from LateUpdate. SetLayerMaxIdx must follow to supply the rows.
    /// </summary>
    public void SetDynamic(OnInitializeItem init)
    {
        SetItemValue = init;
        m_is_dynamic = true;

        DynamicList list = m_cur_root.gameObject.GetComponent<DynamicList>();
        if (list == null)
        {
            list = m_cur_root.gameObject.AddComponent<DynamicList>();
        }
        list.m_cur_dynamic = this;
    }
    /// <summary>
    /// Assigns onPress, which replaces any handler set by SetDragTopCallback because both write the
    /// same delegate. On release, the callback fires when offset y + distance &lt; 0: an offset of
    /// -60 with distance 50 gives -10 and fires, while -40 does not.
    /// </summary>
    public void SetDragBottomCallback(Callback callback, int distance = 50)
    {
        cur_dragable_camera_sp.onPress = (press) =>
        {
            if (!press)
            {
                if (cur_dragable_camera_sp.GetCameraOffset().y + distance < 0)
                {
                    if (callback != null)
                        callback();
                }
            }
        };

    }
    /// <summary>
    /// Hands pull tracking to a DragReleaseItem on the first drag_item child; with no such child,
    /// nothing is set up.
    /// </summary>
    public void SetDragReleaseBottom(Callback callback, Callback callback2, int distance = 50)
    {
        if (other_item_list.Count > 0)
        {
            DragReleaseItem drag = other_item_list[0].GetComponent<DragReleaseItem>();
            if (drag == null)
            {
                drag = other_item_list[0].gameObject.AddComponent<DragReleaseItem>();
            }
            drag.Init(cur_dragable_camera_sp, callback, callback2, distance);
        }

    }
    /// <summary>
    /// Release handler for the top: offset y must exceed distance, so an offset of 60 with distance
    /// 50 fires. It replaces any bottom handler set through onPress.
    /// </summary>
    public void SetDragTopCallback(Callback callback, int distance = 50)
    {
        cur_dragable_camera_sp.onPress = (press) =>
        {
            if (!press)
            {
                if (cur_dragable_camera_sp.GetCameraOffset().y - distance > 0)
                {
                    if (callback != null)
                        callback();
                }
            }
        };
    }

    /// <summary>
    /// Sets the dynamic rows from list, one pool name per row. re_position restarts the view at the
    /// top, and need_clear drops all placed items without moving the camera; otherwise items
    /// already placed stay and are refreshed in place.
    /// </summary>
    public void SetLayerMaxIdx(List<string> list, bool re_position = true, bool is_muti_camera = false, bool need_clear = false)
    {
        if (re_position || need_clear)
        {
            for (int i = 0, length = m_idx_list.size; i < length; i++)
            {
                // An item marked -1 or past the row count holds no row and keeps the name it was
                // handed out with.
                if (m_idx_list[i].m_idx != -1 && m_idx_list[i].m_idx < m_max_dynamic_idx)
                {
                    create_item_list[m_idx_list[i].m_list_idx].name = m_tran_name_list[m_idx_list[i].m_idx];
                }
                m_item_pool.AddItem(create_item_list[m_idx_list[i].m_list_idx], false);
            }
            // With all items pooled, the slot map and the cached row positions and bounds no
            // longer apply; a zero margin makes ReOrderByCamera recompute it.
            create_item_list.Clear();
            m_tran_pos_list.Clear();
            m_tran_bound_list.Clear();
            m_camera_distance = 0;
            m_idx_list.Clear();
        }

        // The list is copied, so later changes to the caller's list do not change the rows.
        m_tran_name_list = new List<string>(list);
        // Footer items start hidden and get drag forwarding; ReOrderByCamera shows the first one
        // once the last row is placed.
        for (int i = 0; i < other_item_list.Count; i++)
        {
            Transform item = other_item_list[i];
            Util.SetActive(item, false);
            m_drag_contents.Clear();
            GetAllDragContents(item, ref m_drag_contents);
            for (int j = 0, length = m_drag_contents.Count; j < length; j++)
            {
                m_drag_contents[j].draggableCamera = cur_dragable_camera_sp;
            }
        }
        // The row count is set before ReOrderByCamera, which uses it to bound every row loop.
        m_max_dynamic_idx = list.Count;
        UpdateCamera(re_position, is_muti_camera);
        ReOrderByCamera();

        // ReOrderByCamera fills only items it newly places, so items kept from before are refilled
        // here. Their names lose the bracketed part, and unmapped items or rows past the new count
        // are hidden.
        if (!re_position)
        {
            for (int i = 0, length = m_idx_list.size; i < length; i++)
            {
                IdxToList cur_obj = m_idx_list[i];
                if (cur_obj.m_idx == -1)
                {
                    Util.SetActive(create_item_list[cur_obj.m_list_idx], false);
                }
                else if (cur_obj.m_idx < m_max_dynamic_idx)
                {
                    create_item_list[cur_obj.m_list_idx].name = RemoveParamList(create_item_list[cur_obj.m_list_idx].name);
                    Util.SetActive(create_item_list[cur_obj.m_list_idx], true);
                    SetItemValue(create_item_list[cur_obj.m_list_idx], cur_obj.m_idx);
                }
                else
                {
                    Util.SetActive(create_item_list[cur_obj.m_list_idx], false);
                }
            }
        }

        // A temporary object at the view's top edge (camera y plus half the view height) is passed
        // with cur_parent to UiUtil.SetWidgetUpDown with zero gap, then destroyed.
        if (re_position)
        {
            GameObject temp_go = new GameObject("temp_go");
            temp_go.transform.parent = cur_dragable_camera.transform.parent;
            temp_go.transform.localScale = Vector3.one;
            
            temp_go.transform.localPosition = cur_dragable_camera.transform.localPosition + Vector3.up * m_size_bc.y / 2;
            UiUtil.SetWidgetUpDown(temp_go.transform, cur_parent, 0, true);
            UnityEngine.GameObject.Destroy(temp_go);
        }
    }

    /// <summary>
    /// Does work only in dynamic mode and only while the camera is being dragged; frames where
    /// IsDraging is false change nothing.
    /// </summary>
    public void OnUpdate()
    {
        if (!m_is_dynamic)
        {
            return;
        }
        if (!cur_dragable_camera_sp.IsDraging)
        {
            return;
        }
        ResetCreateItem();
    }

    void ResetCreateItem()
    {
        ReOrderByCamera();
    }

    /// <summary>
    /// Keeps only the rows near the view placed. The window is the view plus m_camera_distance on
    /// both sides: with view height 400, camera y 0 and margin 100, a row counts when its top or
    /// bottom edge, after adding cur_parent's y, lies between -300 and 300.
    /// </summary>
    void ReOrderByCamera()
    {

        float pos = 0;
        pos = cur_dragable_camera.localPosition.y;

        if (m_camera_distance <= 0)
        {
            m_camera_distance = m_size_bc.y / 4;
        }

        float top_pos, button_pos;
        top_pos = pos + m_size_bc.y / 2 + m_camera_distance;
        button_pos = pos - m_size_bc.y / 2 - m_camera_distance;

        // The first pass walks rows from the top, using the position and bounds CalcTranPos gives
        // for each, up to the first row touching the window; any placed rows above it go back to
        // the pool.
        int start_idx = 0;
        for (int i = start_idx; i < m_max_dynamic_idx; i++)
        {
            Vector3 cur_pos = Vector3.zero;
            Bounds cur_bound = new Bounds();
            CalcTranPos(i, ref cur_pos, ref cur_bound);
            float cur_top, cur_button;
            cur_top = cur_pos.y + cur_bound.size.y / 2 + cur_parent.localPosition.y;
            cur_button = cur_pos.y - cur_bound.size.y / 2 + cur_parent.localPosition.y;

            if ((cur_top <= top_pos && cur_top >= button_pos) || (cur_button <= top_pos && cur_button >= button_pos))
            {
                start_idx = i;
                break;
            }
            else
            {
                int idx = ContainsIndex(m_idx_list, i);
                if (idx != -1)
                {
                    // RemoveAt shifts later slots down, so the slot map is rebuilt right away,
                    // before the next lookup.
                    m_item_pool.AddItem(create_item_list[idx], false);
                    create_item_list.RemoveAt(idx);
                    ResetIdxList();
                }
            }
        }

        // The second pass places each visible row that has no item yet and stops at the first row
        // past the window.
        for (int i = start_idx; i < m_max_dynamic_idx; i++)
        {
            Vector3 cur_pos = Vector3.zero;
            Bounds cur_bound = new Bounds();
            CalcTranPos(i, ref cur_pos, ref cur_bound);
            float cur_top, cur_button;
            cur_top = cur_pos.y + cur_bound.size.y / 2 + cur_parent.localPosition.y;
            cur_button = cur_pos.y - cur_bound.size.y / 2 + cur_parent.localPosition.y;
            int idx = ContainsIndex(m_idx_list, i);
            if ((cur_top <= top_pos && cur_top >= button_pos) || (cur_button <= top_pos && cur_button >= button_pos))
            {
                if (idx == -1)
                {
                    // The pooled item for the row's name is reparented and wired before
                    // SetItemValue fills it, then moved to the row's position; new slots go at the
                    // end of create_item_list.
                    Transform pool_tran = m_item_pool.GetItem(m_tran_name_list[i]);
                    InitTransform(pool_tran);
                    SetItemValue(pool_tran, i);
                    pool_tran.localPosition = cur_pos;
                    create_item_list.Add(pool_tran);
                }

            }
            else
            {
                // Starting from the first row below the window, placed rows are returned while
                // they form an unbroken run; the first row without an item ends the sweep.
                for (int j = i; j < m_max_dynamic_idx; j++)
                {
                    int reset_idx = ContainsIndex(m_idx_list, j);
                    if (reset_idx != -1)
                    {
                        m_item_pool.AddItem(create_item_list[reset_idx], false);
                        create_item_list.RemoveAt(reset_idx);
                        ResetIdxList();
                    }
                    else
                    {
                        break;
                    }
                }
                break;
            }
        }

        // A final slot-map rebuild is needed because the rows added above are not yet in
        // m_idx_list.
        m_item_pool.SetDeactive();
        ResetIdxList();
        // When the last row is placed, the first footer item is shown and positioned against it
        // through SetWidgetUpDown with a gap of 10. It is filled with index m_max_dynamic_idx, one
        // past the last row.
        int last_idx = ContainsIndex(m_idx_list, m_max_dynamic_idx - 1);
        if (last_idx != -1)
        {
            if (other_item_list.Count > 0)
            {
                Transform cur_go = other_item_list[0];
                Util.SetActive(cur_go, true);
                UiUtil.SetWidgetUpDown(create_item_list[last_idx], cur_go, 10, true);
                if (SetItemValue != null)
                {
                    SetItemValue(cur_go, m_max_dynamic_idx);
                }
            }
        }
    }

    /// <summary>
    /// Prepares a pooled item for use: active, on cur_parent's layer, under cur_parent at unit
    /// scale with no rotation, and with its colliders dragging this camera.
    /// </summary>
    void InitTransform(Transform cur_tran)
    {
        Util.SetActive(cur_tran, true);
        Util.SetLayer(cur_tran.gameObject, cur_parent.gameObject.layer);
        cur_tran.parent = cur_parent;
        cur_tran.localScale = Vector3.one;
        cur_tran.localEulerAngles = Vector3.zero;
        m_drag_contents.Clear();
        GetAllDragContents(cur_tran, ref m_drag_contents);
        for (int j = 0, length = m_drag_contents.Count; j < length; j++)
        {
            m_drag_contents[j].draggableCamera = cur_dragable_camera_sp;
        }
    }

    /// <summary>
    /// Rebuilds the slot map from create_item_list by finding each slot's row from its local y;
    /// slots at or past the row count get -1 and are hidden.
    /// </summary>
    void ResetIdxList()
    {
        m_idx_list.Clear();
        for (int i = 0; i < create_item_list.Count; i++)
        {
            IdxToList item = new IdxToList();
            if (i >= m_max_dynamic_idx)
            {
                item.m_idx = -1;
                Util.SetActive(create_item_list[i], false);
            }
            else
            {
                // The lookup needs the item's y to equal a stored row position exactly; an item
                // moved off it maps to -1.
                item.m_idx = GetIndexByLocalPos(create_item_list[i].localPosition);
            }
            item.m_list_idx = i;
            m_idx_list.Add(item);
        }
    }

    /// <summary>
    /// Returns the live list, not a copy; in dynamic mode it changes as rows scroll in and out.
    /// </summary>
    public List<Transform> GetTransfromList()
    {
        return create_item_list;
    }

    public void ConstrainToBound()
    {
        cur_dragable_camera_sp.CalculateBounds();
        cur_dragable_camera_sp.ConstrainToBounds(true);
    }
    /// <summary>
    /// Counts the rows up to and including list_idx that share its name (or contain match) and
    /// returns that count minus one, which is its rank among them. Names [a, b, a, a] with list_idx
    /// 3 give 2.
    /// </summary>
    public int GetIdxFromNameList(int list_idx, string match = "")
    {
        int pos = -1;
        string name = m_tran_name_list[list_idx];
        for (int i = 0; i <= list_idx; i++)
        {
            if (name.Equals(m_tran_name_list[i]) || (match != string.Empty && m_tran_name_list[i].Contains(match)))
            {
                pos++;
            }
        }
        return pos;
    }


    /// <summary>
    /// Linear search of the slot map: returns the create_item_list slot that shows row idx, or -1
    /// when no item shows it.
    /// </summary>
    int ContainsIndex(BetterList<IdxToList> list, int idx)
    {
        for (int i = 0; i < list.size; i++)
        {
            IdxToList item = list[i];
            if (item.m_idx == idx)
            {
                return list[i].m_list_idx;
            }
        }
        return -1;
    }

    /// <summary>
    /// Index of the first stored row position equal to local_pos.y, or -1 if none matches; only y
    /// is compared.
    /// </summary>
    int GetIndexByLocalPos(Vector3 local_pos)
    {
        float pos = local_pos.y;
        for (int i = 0; i < m_tran_pos_list.Count; i++)
        {
            if (m_tran_pos_list[i] == pos)
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Returns the previously held camera slot when its layer is non-zero, takes a new one for the
    /// root and sets the drag camera's depth from it. SpringPosition is disabled so a running
    /// spring stops moving the camera. re_position snaps the camera to the view center; otherwise
    /// the camera is only constrained at the end of the frame.
    /// </summary>
    private void UpdateCamera(bool re_position, bool is_muti_camera)
    {
        if (m_cur_queue_obj.m_layer != 0)
        {
            UICameraManeger.GetInstance().ReturnCamera(m_cur_queue_obj, true);
        }

        m_cur_queue_obj = UICameraManeger.GetInstance().GetCamera(m_cur_root, false, 0);
        UICameraManeger.SetUILayerDepth(m_cur_root, cur_dragable_camera.gameObject, m_cur_queue_obj);

        if (cur_dragable_camera != null)
        {
            cur_dragable_camera.gameObject.SetActive(true);
        }
        SpringPosition sp_pos = cur_dragable_camera.GetComponent<SpringPosition>();
        if (sp_pos != null)
        {
            sp_pos.enabled = false;
        }

        if (re_position)
        {
            cur_dragable_camera.localPosition = StartPos;
        }
        else
        {
            cur_dragable_camera_sp.StartCoroutine(Constrain());
        }
    }

    /// <summary>
    /// Waits for the end of the frame so the bounds include items placed during it.
    /// </summary>
    IEnumerator Constrain()
    {

        yield return new WaitForEndOfFrame();
        cur_dragable_camera_sp.CalculateBounds();
        cur_dragable_camera_sp.ConstrainToBounds(false);
    }

    /// <summary>
    /// Removes everything from the first '[' to the last ']'; a name without a '[' is kept as it
    /// is.
    /// </summary>
    string RemoveParamList(string name)
    {
        int head = name.IndexOf('[');
        int last = name.LastIndexOf(']');
        if (head >= 0 && last > head)
        {
            name = name.Remove(head, last - head + 1);
        }
        return name;

    }

    /// <summary>
    /// Sets the camera's y to the item's y plus cur_parent's y, which is the item's height in the
    /// camera's parent space when cur_parent sits under that same parent; x and z stay. The delayed
    /// constrain then pulls the camera back inside the list bounds.
    /// </summary>
    public void LookAtVertical(Transform trans)
    {
        Vector3 start_pos = cur_dragable_camera.transform.localPosition;
        cur_dragable_camera.transform.localPosition = new Vector3(start_pos.x, trans.localPosition.y + cur_parent.localPosition.y, start_pos.z);
        cur_dragable_camera_sp.StartCoroutine(DelayLookAtVertical());
    }

    /// <summary>
    /// Deferred counterpart of ConstrainToBound, run at the end of the frame.
    /// </summary>
    public void ConstrainToBounds()
    {
        cur_dragable_camera_sp.StartCoroutine(DelayLookAtVertical());
    }

    IEnumerator DelayLookAtVertical()
    {
        yield return new WaitForEndOfFrame();
        cur_dragable_camera_sp.CalculateBounds();
        cur_dragable_camera_sp.ConstrainToBounds(true);
    }

}
/// <summary>
/// Polls the camera every fifth frame while it is dragged and reports which side of the threshold
/// the pull is on: callback2 when offset y + distance &lt; 0, otherwise callback. With distance 50,
/// an offset of -60 calls callback2 and an offset of -30 calls callback.
/// </summary>
public class DragReleaseItem : MonoBehaviour
{
    UIDraggableCamera m_cur_camera;
    int m_distance;
    Callback m_callback;
    Callback m_callback2;
    int i;

    public void Init(UIDraggableCamera drag_camera, Callback callback = null, Callback callback2 = null, int distance = 50)
    {
        m_cur_camera = drag_camera;
        m_callback = callback;
        m_callback2 = callback2;
        m_distance = distance;
    }

    void Update()
    {
        if (Time.frameCount % 5 == 0)
        {
            if (m_cur_camera == null)
            {
                return;
            }
            if (m_cur_camera.IsDraging)
            {
                Vector3 diff = m_cur_camera.GetCameraOffset();
                // The two tests are complementary, so each polled frame during a drag calls
                // exactly one of the callbacks, if it is set.
                if (diff.y + m_distance < 0)
                {
                    if (m_callback2 != null)
                        m_callback2();
                }
                else if (diff.y + m_distance >= 0)
                {
                    if (m_callback != null)
                        m_callback();
                }
            }
        }


    }
}
/// <summary>
/// Unity component that calls the linked DynamicObjList's OnUpdate once per frame, after all Update
/// calls.
/// </summary>
public class DynamicList : MonoBehaviour
{
    public DynamicObjList m_cur_dynamic;
    void LateUpdate()
    {
        if (m_cur_dynamic != null)
        {
            m_cur_dynamic.OnUpdate();
        }
    }
}
