/*
 * Plays a one-shot pop on a UILabel. The label is set to the target font size and tweened from the
 * from/to size ratio up to scale 1. It then cycles through a text list over a set time, shrinks
 * back, and restores every label setting it saved. Init supplies the label and timings. Play
 * starts the coroutine, or, with no label, only fires animationOver. When the animation finishes,
 * the callback fires once and the component destroys itself.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class MyFontAnimation : MonoBehaviour
{
    public delegate void AnimationOver();
    public UILabel m_label;
    public int m_from_font = 16;
    public int m_to_font = 48;
    public float m_font_duration = 1.0f;
    public List<string> m_text_list = new List<string>();
    public float m_text_duration = 1.0f;
    /// <summary>
    /// Cleared after it is invoked, so it fires at most once per Play.
    /// </summary>
    public AnimationOver animationOver;

	// Use this for initialization
	void Start () 
    {
		
	}
	
	// Update is called once per frame
	void Update () 
    {
		
	}

    /// <summary>
    /// 初始化
    /// </summary>
    /// <param name="label">要动画的Label</param>
    /// <param name="duration">字体变化持续时间</param>
    /// <param name="text_list">文字变化文本列表</param>
    /// <param name="text_duration">文字变化持续时间</param>
    public void Init(UILabel label, int from_font, int to_font, float duration, List<string> text_list,float text_duration)
    {
        m_label = label;
        m_from_font = from_font;
        m_to_font = to_font;
        m_font_duration = duration;
        m_text_list = text_list;
        m_text_duration = text_duration;
    }

    //反初始化
    void UnInit()
    {
        m_label = null;
        m_from_font = 16;
        m_to_font = 48;
        m_font_duration = 1.0f;
        m_text_list = new List<string>();
        m_text_duration = 1.0f;
        animationOver = null;
    }

    public void Play()
    {
        if (m_label != null)
        {
            StartCoroutine(AdjustLabelFont());
        }
        else
        {
            if (animationOver != null)
            {
                animationOver();
                animationOver = null;
            }
        }
    }

    void OnEnable()
    {
        if (m_label != null)
        {
            m_label.transform.localScale = Vector3.one;
        }
        // Stopping the coroutine here skips the restore step at its end. Label settings changed by
        // the animation then keep their changed values, and animationOver does not fire.
        StopAllCoroutines();
    }

    void OnDisable()
    {
        if (m_label != null)
        {
            // The scale tween runs on its own; killed here, it neither undoes this reset nor later
            // sets the font size from its completion.
            m_label.transform.DOKill();
            m_label.transform.localScale = Vector3.one;
        }
        StopAllCoroutines();
    }

    void OnDestroy()
    {
        if (m_label != null)
        {
            m_label.transform.localScale = Vector3.one;
        }
        StopAllCoroutines();
    }

    /// <summary>
    /// The start scale keeps the first frame at the old visual size. Going from 16 to 48 starts at
    /// scale 0.333 while the font is already 48.
    /// </summary>
    IEnumerator AdjustLabelFont()
    {
        UILabel.Overflow over = m_label.overflowMethod;
        Vector2 size = m_label.localSize;
        Vector3 local_scale = m_label.transform.localScale;
        int font_size = m_label.fontSize;
        UIWidget.Pivot pivot = m_label.pivot;
        Vector3 local_pos = m_label.transform.localPosition;

        // ResizeFreely and a center pivot let the larger text grow around its center. Both
        // settings are restored at the end.
        m_label.overflowMethod = UILabel.Overflow.ResizeFreely;
        m_label.pivot = UIWidget.Pivot.Center;


        m_label.fontSize = m_to_font;

        var start_scale = (m_from_font *1.0f / m_to_font);

        m_label.transform.localScale = new Vector3(start_scale, start_scale, start_scale);

        var tween = m_label.transform.DOScale(Vector3.one, m_font_duration);

        yield return new WaitForSeconds(m_font_duration);

        // Uses real time, so the text steps follow wall-clock time rather than Time.timeScale.
        var start_time = Time.realtimeSinceStartup;

        if (m_text_list.Count > 0)
        {
            int i = 0;
            while (i < m_text_list.Count)
            {
                m_label.text = m_text_list[i];
                yield return new WaitForEndOfFrame();
                // The index is the elapsed share of m_text_duration times the list length. With 4
                // texts over 1 s, index 2 shows at 0.5 s. A slow frame can skip entries.
                i = Mathf.FloorToInt((Time.realtimeSinceStartup - start_time) / m_text_duration * m_text_list.Count);
            }
            // The loop exits once the index passes the end, so the last text is set explicitly.
            m_label.text = m_text_list[m_text_list.Count - 1];
        }
        // Snapped to 1 so that the shrink tween starts from full size.
        m_label.transform.localScale = Vector3.one;
        tween = m_label.transform.DOScale(new Vector3(start_scale,start_scale,start_scale), m_font_duration)
            .OnComplete(() =>
            {
                m_label.transform.localScale = Vector3.one;
                m_label.fontSize = m_from_font;
            });

        yield return new WaitForSeconds(m_font_duration);
        // The wait and the shrink tween end together in either order; a tween still running here is
        // killed so its completion cannot overwrite the restored font size and scale.
        m_label.transform.DOKill();
        // Width and height are put back because ResizeFreely changed them.
        m_label.width = (int)size.x;
        m_label.height = (int)size.y;
        m_label.overflowMethod = over;
        m_label.transform.localScale = local_scale;
        m_label.fontSize = font_size;
        m_label.pivot = pivot;
        m_label.transform.localPosition = local_pos;

        if (animationOver != null)
        {
            animationOver();
            animationOver = null;
        }

        // Removes only this component, not the label or its GameObject.
        Destroy(this);
    }
}
