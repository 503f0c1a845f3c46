/// <summary>
/// Gives a UI root its own draggable scroll camera. Init loads a camera prefab under the root,
/// turns the root's BoxCollider into a viewport between two marker objects, and then removes the
/// collider. UpdateView must come after Init. It refreshes the queue object and layer depth,
/// realigns the markers after the root moves sideways, and either snaps the camera to its start
/// position or clamps it to the content a frame later. It can also attach UIDragCamera to colliders
/// under the root, so that dragging them scrolls the camera.
/// </summary>
public class CameraView
{
    private UnityEngine.GameObject m_scroll_view_camera;
    public UIDraggableCamera cur_dragable_camera_sp;
    private CameraQueueObj m_cur_queue_obj;
    private UnityEngine.Transform m_cur_root;
    private UnityEngine.GameObject m_top_left;
    private UnityEngine.GameObject m_bottom_right;
    /// <summary>
    /// Marker positions computed from the root's collider when the camera is created;
    /// ResetTopBottomPos measures from these.
    /// </summary>
    private UnityEngine.Vector3 start_tl_pos;
    private UnityEngine.Vector3 start_br_pos;
    /// <summary>
    /// The root's local position at Init; later sideways movement of the root is measured against
    /// it.
    /// </summary>
    private UnityEngine.Vector3 m_parent_offset;
    private string dragable_camera_prefab = "prefab/ui/scroll_view_camera_tmp";

    private UnityEngine.Vector3 StartPos
    {
        get
        {
            return this.CenterLocalPos();
        }
    }

    private UnityEngine.Bounds TransBounds
    {
        get
        {
            return NGUIMath.CalculateRelativeWidgetBounds(this.m_cur_root, false);
        }
    }

    /// <summary>
    /// x is the markers' midpoint plus how far the root has moved sideways since Init. y is the top
    /// of the root's widget bounds minus half the viewport height, so the view starts at the top of
    /// the content. Example: markers at (-100,200) and (100,-200), root x 30, offset x 10 and
    /// bounds top 500 give (0+30-10, 500-200, 0) = (20, 300, 0).
    /// </summary>
    public UnityEngine.Vector3 CenterLocalPos()
    {
        UnityEngine.Vector3 center = (this.m_top_left.transform.localPosition + this.m_bottom_right.transform.localPosition) / 2f;
        UnityEngine.Vector3 diagonal = this.m_bottom_right.transform.localPosition - this.m_top_left.transform.localPosition;
        UnityEngine.Vector3 result = new UnityEngine.Vector3(center.x + this.m_cur_root.localPosition.x - this.m_parent_offset.x, this.TransBounds.max.y - UnityEngine.Mathf.Abs(diagonal.y) / 2f, 0f);
        return result;
    }

    public void Init(UnityEngine.Transform root, CameraView.ScrollDirection cur_direction = CameraView.ScrollDirection.Vertical)
    {
        this.m_cur_root = root;
        // Set before CreateCamera, whose StartPos measures the root's movement from it.
        this.m_parent_offset = this.m_cur_root.localPosition;
        this.m_scroll_view_camera = this.CreateCamera(root, cur_direction);
        if (this.m_scroll_view_camera == null)
        {
            UnityEngine.Debug.Log("[init scroll_view_camera err].");
        }
        this.cur_dragable_camera_sp.rootForBounds = root;
        this.m_cur_queue_obj = new CameraQueueObj();
    }

    /// <summary>
    /// The markers are children of the root, so they move with it; subtracting the root's sideways
    /// move keeps them fixed relative to the root's parent. Example: start x -100, offset 10 and
    /// root now at 40 give -100+10-40 = -130. Added to the root's 40, that is still -90 in the
    /// parent, as at creation. Only x is adjusted.
    /// </summary>
    private void ResetTopBottomPos()
    {
        UnityEngine.Vector3 top_left_pos = this.m_top_left.transform.localPosition;
        UnityEngine.Vector3 bottom_right_pos = this.m_bottom_right.transform.localPosition;
        UnityEngine.Vector3 root_pos = this.m_cur_root.localPosition;
        top_left_pos.x = this.start_tl_pos.x + this.m_parent_offset.x - root_pos.x;
        bottom_right_pos.x = this.start_br_pos.x + this.m_parent_offset.x - root_pos.x;
        this.m_top_left.transform.localPosition = top_left_pos;
        this.m_bottom_right.transform.localPosition = bottom_right_pos;
    }

    public void UpdateView(bool re_position = true, bool is_muti_camera = false, bool add_drag_camera = true)
    {
        this.m_cur_queue_obj = UICameraManeger.GetInstance().GetCamera(this.m_cur_root, false, 0);
        UICameraManeger.SetUILayerDepth(this.m_cur_root, this.m_scroll_view_camera, this.m_cur_queue_obj);
        this.ResetTopBottomPos();
        // Disabled so a running spring animation cannot carry the camera away from the position
        // set below.
        SpringPosition spring = this.m_scroll_view_camera.GetComponent<SpringPosition>();
        if (spring != null)
        {
            spring.enabled = false;
        }
        if (re_position)
        {
            this.m_scroll_view_camera.transform.localPosition = this.StartPos;
        }
        else
        {
            // Waits for the end of the frame so the bounds include this frame's layout. The
            // coroutine runs on the camera component because this class is not a MonoBehaviour.
            this.cur_dragable_camera_sp.StartCoroutine(this.Constrain());
        }
        if (add_drag_camera)
        {
            UnityEngine.BoxCollider[] colliders = this.m_cur_root.GetComponentsInChildren<UnityEngine.BoxCollider>();
            foreach (UnityEngine.BoxCollider boxCollider in colliders)
            {
                UIDragCamera uidragCamera = boxCollider.gameObject.GetComponent<UIDragCamera>();
                // A drag component is added only to colliders that have none, have a parent, and
                // whose parent has no UISlider. Colliders that already carry one are pointed at
                // this camera as well.
                if (uidragCamera == null && boxCollider.transform.parent != null && boxCollider.transform.parent.GetComponent<UISlider>() == null)
                {
                    uidragCamera = boxCollider.gameObject.AddComponent<UIDragCamera>();
                }
                if (uidragCamera != null)
                {
                    uidragCamera.draggableCamera = this.cur_dragable_camera_sp;
                }
            }
        }
    }

    private System.Collections.IEnumerator Constrain()
    {
        yield return new UnityEngine.WaitForEndOfFrame();
        this.cur_dragable_camera_sp.CalculateBounds();
        this.cur_dragable_camera_sp.ConstrainToBounds(false);
        yield break;
    }

    private UnityEngine.GameObject CreateCamera(UnityEngine.Transform root, CameraView.ScrollDirection cur_direction)
    {
        Util.SetActive(root, true);
        UnityEngine.GameObject camera_obj = UnityEngine.Object.Instantiate<UnityEngine.GameObject>((UnityEngine.GameObject)ResourceManager.Load(this.dragable_camera_prefab, null));
        if (camera_obj == null)
        {
            UnityEngine.Debug.Log("[scroll_view_camera load fail].");
            return null;
        }
        camera_obj.name = root.name + "_scroll_camera";
        this.cur_dragable_camera_sp = camera_obj.GetComponent<UIDraggableCamera>();
        // scale chooses the drag axis: (0,1) moves only vertically, (1,0) only horizontally, and
        // none gives zero.
        if (cur_direction == CameraView.ScrollDirection.Vertical)
        {
            this.cur_dragable_camera_sp.scale = new UnityEngine.Vector2(0f, 1f);
        }
        else if (cur_direction == CameraView.ScrollDirection.Horizontal)
        {
            this.cur_dragable_camera_sp.scale = new UnityEngine.Vector2(1f, 0f);
        }
        else
        {
            this.cur_dragable_camera_sp.scale = UnityEngine.Vector2.zero;
        }
        camera_obj.transform.parent = root;
        camera_obj.transform.localScale = UnityEngine.Vector3.one;
        camera_obj.SetActive(false);
        UIViewport viewport = camera_obj.GetComponent<UIViewport>();
        UnityEngine.BoxCollider root_collider = root.GetComponent<UnityEngine.BoxCollider>();
        // The viewport markers, the start position and the removal of the root's collider are set
        // up only when the root has a BoxCollider.
        if (root_collider != null)
        {
            UnityEngine.BoxCollider boxCollider = camera_obj.AddComponent<UnityEngine.BoxCollider>();
            boxCollider.center = UnityEngine.Vector3.forward * 10f;
            boxCollider.size = root_collider.size;
            viewport.sourceCamera = UICameraManeger.GetInstance().GetUICamera();
            if (viewport.sourceCamera == null)
            {
                UnityEngine.Debug.Log("[important err.view port camera null]");
                return null;
            }
            // Sizes are made positive so top_left lands above and left of bottom_right. Example:
            // center (0,0) and size (200,400) give top_left (-100,200) and bottom_right
            // (100,-200).
            root_collider.size = new UnityEngine.Vector2(UnityEngine.Mathf.Abs(root_collider.size.x), UnityEngine.Mathf.Abs(root_collider.size.y));
            this.m_top_left = new UnityEngine.GameObject("top_left");
            this.m_top_left.transform.parent = root;
            this.m_top_left.transform.localScale = UnityEngine.Vector3.one;
            this.start_tl_pos = root_collider.center + new UnityEngine.Vector3(-root_collider.size.x / 2f, root_collider.size.y / 2f, 0f);
            this.m_top_left.transform.localPosition = this.start_tl_pos;
            viewport.topLeft = this.m_top_left.transform;
            this.m_bottom_right = new UnityEngine.GameObject("bottom_right");
            this.m_bottom_right.transform.parent = root;
            this.m_bottom_right.transform.localScale = UnityEngine.Vector3.one;
            this.start_br_pos = root_collider.center + new UnityEngine.Vector3(root_collider.size.x / 2f, -root_collider.size.y / 2f, 0f);
            this.m_bottom_right.transform.localPosition = this.start_br_pos;
            viewport.bottomRight = this.m_bottom_right.transform;
            camera_obj.transform.localPosition = this.StartPos;
            UnityEngine.Object.Destroy(root_collider);
        }
        UICamera.ReSortCamera();
        return camera_obj;
    }

    /// <summary>
    /// Moves the camera's world y to the target's, then clamps the camera inside the content
    /// bounds. A target near an edge is therefore shown only as close as the bounds allow.
    /// </summary>
    public void LookAtVertical(UnityEngine.Transform trans)
    {
        UnityEngine.Vector3 position = this.m_scroll_view_camera.transform.position;
        this.m_scroll_view_camera.transform.position = new UnityEngine.Vector3(position.x, trans.position.y, position.z);
        this.cur_dragable_camera_sp.CalculateBounds();
        this.cur_dragable_camera_sp.ConstrainToBounds(true);
    }

    public UnityEngine.Camera GetCamera()
    {
        return this.m_scroll_view_camera.GetComponent<UnityEngine.Camera>();
    }

    public enum ScrollDirection
    {
        Horizontal,
        Vertical,
        none
    }
}
