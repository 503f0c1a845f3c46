/*
 * Plain data holder with no behavior: a transform with depth, layer and parent x offset, all zero
 * or null by default.
 */
using UnityEngine;

public class ScrollInfo
{
    public Transform m_trans = null;
    public int m_depth = 0;
    public int m_layer = 0;
    public float m_parent_x_offset = 0;
}
