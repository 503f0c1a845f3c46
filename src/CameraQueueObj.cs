/*
 * Plain data holder with no behavior: three transforms, depth and layer numbers, a static-depth
 * flag and a list of booleans.
 */
using UnityEngine;

public class CameraQueueObj
{
    public Transform m_uiwindow;
    public Transform m_camera;
    public Transform m_use_tran;

    public int m_camera_depth;
    public int m_layer;
    public bool m_is_static_depth;
    public BetterList<bool> m_depth_use_list;
}
