/*
 * Sums drag deltas between an NGUI press and its release and, on release, calls DragLeftCallback
 * or DragRightCallback when the horizontal travel goes past CanCallBackDistance and is larger than
 * the vertical travel.
 */
using UnityEngine;

public class LYDrag : MonoBehaviour
{
    private Vector2 m_detla_pos;

    public EventDelegate.Callback DragLeftCallback;
    public EventDelegate.Callback DragRightCallback;
    public float CanCallBackDistance = 10;


    public void SetCallback(EventDelegate.Callback dragLeft,EventDelegate.Callback dragRight,float can_call_back_distance)
    {
        CanCallBackDistance = can_call_back_distance;
        DragLeftCallback = dragLeft;
        DragRightCallback = dragRight;
    }
    public void OnPress(bool isPressed) 
    {

        if (isPressed)
        {
            // Each press clears the running total, so only the current gesture counts.
            m_detla_pos = Vector2.zero;

        }
        else
        {
            if (m_detla_pos.x < 0)
            {
                // With distance 10, a total of (-15, 8) calls the left callback, while (-15, 20)
                // calls nothing because the drag was mostly vertical.
                if (m_detla_pos.x < -CanCallBackDistance && Mathf.Abs(m_detla_pos.x) > Mathf.Abs(m_detla_pos.y))
                {
                    if (DragLeftCallback != null)
                        DragLeftCallback();
                }
            }
            else
            {
                if (m_detla_pos.x > CanCallBackDistance && Mathf.Abs(m_detla_pos.x) > Mathf.Abs(m_detla_pos.y))
                {
                    if (DragRightCallback != null)
                        DragRightCallback();
                }
            }
        }
    }

    void OnDrag(Vector2 delta) 
    {
        m_detla_pos += delta;
    }
}
