/*
 * Animates m_slider upward from its current value at m_speed per second. For each queued exceed
 * count, it first fills to 1 and wraps to 0. It then rises to m_end_slider, clamps there, resets
 * the counters and calls the finish callback. The change callback is called on every frame that
 * animates.
 */
using UnityEngine;

public class ProgressAnimation : MonoBehaviour 
{
    public delegate void OnProgressAnimationChange();
    public OnProgressAnimationChange onProgressAnimationChange = null;

    public delegate void OnProgressAnimationFinish();
    public OnProgressAnimationFinish onProgressAnimationFinish = null;

    public UISlider m_slider;

    private int m_exceed_count;

    private int m_cur_exceed_count;

     private float m_end_slider;

    private float m_speed;
    
    private bool m_grow_done; 

	void Start () 
    {
        m_exceed_count = 0;
        m_cur_exceed_count = 0;
        m_end_slider = 1;
        m_speed = 1;
        m_grow_done = true;
	}
	
	void Update () 
    {
        if (!m_grow_done) ProgressGrowUp();
    }

    public void SetSpeed(int speed)
    {
        m_speed = speed;
    }

    /// <summary>
    /// Exceed counts add up across calls, but each call replaces the end value.
    /// </summary>
    public void AddProgressAnimation(int end_slider, int exceed_count = 0)
    {
        m_exceed_count += exceed_count;
        m_end_slider = end_slider;
        m_grow_done = false;
    }

    private void ProgressGrowUp ()
    {
        if (m_cur_exceed_count < m_exceed_count)
        {
            // A speed of 1 fills the whole bar in one second; any amount past 1 is dropped when
            // the bar wraps to 0.
            m_slider.value += m_speed * Time.deltaTime;

            if (m_slider.value >= 1)
            {
                m_cur_exceed_count++;
                m_slider.value = 0;
            }
        }
        else
        {
            m_slider.value += m_speed * Time.deltaTime;

            if (m_slider.value >= m_end_slider)
            {
                m_slider.value = m_end_slider;
                m_exceed_count = 0;
                m_cur_exceed_count = 0;
                m_grow_done = true;

                if (onProgressAnimationFinish != null)
                {
                    onProgressAnimationFinish();
                }
            }
        }

        if (onProgressAnimationChange != null)
        {
            onProgressAnimationChange();
        }
    }
}
