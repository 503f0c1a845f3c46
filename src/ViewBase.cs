using UnityEngine;
using System;
using System.Collections;

public abstract class ViewBase : MonoBehaviour
{
    //窗口相机回调
    static System.Action<Transform, object, bool> ProcessCameraCallback;
    public System.Action LateUpdateCallback = null;
    public System.Action UpdateCallback = null;

    //界面摄像机
    CameraQueueObj m_camera_obj;
    int m_window_depth = -1;

    //界面入口渲染树
    SymeRa.Xml2Prefab.RenderTree m_render_tree = null;
    LYScrollView[] m_views = null;
    bool m_is_full_view;
    bool m_is_init = false;
    UnityEngine.Camera m_camera;
    Action<Transform> m_touch_other_callback = null;

    protected ViewBase()
    {
    }

    public void Init()
    {
        if (m_is_init == true)
        {
            return;
        }
        m_is_init = true;
        LYUI.SetActive(true, transform);
        //建立边框界面的渲染树
        m_render_tree = SymeRa.Xml2Prefab.RenderUtil.GenerateRenderTree(transform);
        RenderContainer node = m_render_tree.m_node;
        //层级渲染器，根节点渲染尺寸保持和屏幕比例一致
        node.m_size = new Vector2(node.m_size.x, node.m_size.x / Screen.width * Screen.height);
        node.m_is_dirty = true;
        m_views = GetComponentsInChildren<LYScrollView>(true);
        m_camera = transform.Find("UICamera").GetComponent<Camera>();
        m_is_full_view = false;
        for (int idx = 0, length = transform.childCount; idx < length; ++idx)
        {
            var tran = transform.GetChild(idx);
            if (tran.name.EndsWith("_page") && !tran.name.EndsWith("_pop_page") && tran.Find("foot/foot_extra_height_root") != null)
            {
                m_is_full_view = true;
                break;
            }
        }
    }

    public virtual bool OnMessage(string msg_name, Hashtable msg_param)
    {
        return true;
    }

    void OnDisable()
    {
        ProcessCamera(false);
    }

    void OnApplicationQuit()
    {
        ViewBase.SetCameraCallback(null);
    }

    void LateUpdate()
    {
        if(LateUpdateCallback != null)
        {
            LateUpdateCallback();
        }
    }

    // Unity每帧更新
    void Update()
    {
        if (UpdateCallback != null)
        {
            UpdateCallback();
        }
        if (m_touch_other_callback != null && Input.touchCount > 0)
        {
            Touch touch = Input.GetTouch(0);
            if (touch.phase == TouchPhase.Began)
            {
#if UNITY_NACL
                var position = Input.GetTouch(0).position;
#else
                Vector3 position = Input.GetTouch(0).position;
#endif
                
                Camera camera = UICamera.currentCamera;
                if (camera != null)
                {
                    Ray ray = camera.ScreenPointToRay(position);
                    RaycastHit hit;
                    if (Physics.Raycast(ray, out hit, float.PositiveInfinity, camera.cullingMask))
                    {
                        Transform hitTransform = hit.collider.transform;
                        if (hitTransform.IsChildOf(transform) == false)
                        {
                            m_touch_other_callback(hitTransform);
                        }
                    }
                }
                else
                {
                    m_touch_other_callback(null);
                }
            }
        }
    }

    public void UpdateView()
    {
        SymeRa.Xml2Prefab.RenderUtil.UpdateUI(m_render_tree, false);

        //第0个是悬浮需要最后调
        for (int i = m_views.Length - 1; i >= 0; i--)
            m_views[i].UpdateFloatWindowPosition();
    }

    public void SetFootExtra(float height)
    {
        if (IsFullView())
        {
            for (int idx = 0, length = transform.childCount; idx < length; ++idx)
            {
                var tran = transform.GetChild(idx);
                if (tran.name.EndsWith("_page") && tran.Find("foot/foot_extra_height_root") != null)
                {
                    RenderContainer node = tran.Find("foot/foot_extra_height_root").GetComponent<RenderContainer>();
                    if (node != null && node.m_size.y != height)
                    {
                        node.m_size = new Vector2(node.m_size.x, height);
                        node.m_is_dirty = true;
                    }
                }
            }
        }
    }
    public float GetFootExtra()
    {
        if (IsFullView())
        {
            for (int idx = 0, length = transform.childCount; idx < length; ++idx)
            {
                var tran = transform.GetChild(idx);
                if (tran.name.EndsWith("_page") && tran.Find("foot/foot_extra_height_root") != null)
                {
                    RenderContainer node = tran.Find("foot/foot_extra_height_root").GetComponent<RenderContainer>();
                    if (node != null)
                        return node.m_size.y;
                }
            }
        }
        return 0;
    }
    public bool IsFullView()
    {
        return m_is_full_view;
    }

    public Camera GetViewCamera()
    {
        return m_camera;
    }

    //得到滚屏射线相机
    public Camera GetScrollCamera(string name)
    {
        for (int idx = 0, length = m_views.Length; idx < length; ++idx)
        {
            LYScrollView scroll = m_views[idx];
            if(scroll.name == name)
            {
                return scroll.m_camera_trans.GetComponent<Camera>();
            }
        }
        return null;
    }

    //界面深度，有摄像机才设置，用处不大
    public int GetCameraDepth()
    {
        return (int)m_camera.depth;
    }

    // 设置界面摄像机深度
    public void SetCameraDepth(int depth)
    {
        m_window_depth = depth;
        if (gameObject.activeSelf)
        {
            ProcessCamera(true);
        }
    }

    // 设置滚屏相机是否响应事件
    public void SetCameraEnable(bool enabled)
    {
        for (int idx = 0; idx < m_views.Length; idx++)
        {
            UICamera cmp = m_views[idx].GetComponentInChildren<UICamera>();
            if (cmp != null)
            {
                cmp.enabled = enabled;
            }
        }
    }

    public void SetTouchOtherCallback(Action<Transform> callback)
    {
        m_touch_other_callback = callback;
    }

    static public void SetCameraCallback(System.Action<Transform, System.Object, bool> func)
    {
        ProcessCameraCallback = func;
    }

    // 设置窗口摄像机
    void ProcessCamera(bool show_camera)
    {
        //可能调原型方法，OnDisable，这时，还没调用start
        Init();

        if (m_camera_obj != null)
        {
            UICameraManeger.GetInstance().ReturnWindowCamera(m_camera_obj, true);
            m_camera_obj = null;
        }

        if (show_camera == true)
        {
            m_camera_obj = UICameraManeger.GetInstance().GetCamera(transform, true, m_window_depth);
            LYUI.SetLayer(m_camera_obj.m_layer, transform);
            //设置原始相机层级
            SetUICameraLayer(m_camera.gameObject, m_camera_obj.m_layer, m_camera_obj.m_camera_depth);
            LYUI.SetActive(false, m_camera_obj.m_camera);

            //设置滚屏相机层级
            for (int idx = 0, length = m_views.Length; idx < length; ++idx)
            {
                LYScrollView scroll = m_views[idx];
                SetUICameraLayer(scroll.m_camera_trans.gameObject, m_camera_obj.m_layer, m_camera_obj.m_camera_depth + idx + 1);
            }

            UICamera.ReSortCamera();
        }

        if (IsFullView() && ProcessCameraCallback != null)
        {
            ProcessCameraCallback(transform, this, show_camera);
        }
    }

    void SetUICameraLayer(GameObject view_camera, int layer, int depth)
    {
        UICamera ui_camera = view_camera.GetComponent<UICamera>();
        Camera camera = view_camera.GetComponent<Camera>();
        if (camera != null)
        {
            camera.depth = depth;
            camera.cullingMask = 1 << view_camera.layer;
        }
        if (ui_camera != null)
        {
            ui_camera.eventReceiverMask = 1 << view_camera.layer;
        }
    }
}
