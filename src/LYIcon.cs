/*
 * Loads an icon into this object through IconUtil. When merge sizing is on, it waits for the
 * texture to arrive and scales the sprite to fit a width and height limit. SetLoadMergeSize only
 * stores the limits, so it must be called before SetIconName, or before the object is enabled, for
 * the fit to run. Static icons reload on every OnEnable; others load only through SetIconName.
 */
using UnityEngine;
using SymeRa;
using System;
using System.Collections;

public class LYIcon : MonoBehaviour
{
    [SerializeField]
    [HideInInspector]
    private string m_icon_name = string.Empty;


    [SerializeField]
    [HideInInspector]
    private bool m_is_static = true;

    [SerializeField]
    [HideInInspector]
    private bool m_need_merge = false;

    [SerializeField]
    [HideInInspector]
    private int m_limit_width = 0;

    [HideInInspector]
    [SerializeField]
    private int m_limit_height = 0;

    Action<UIBasicSprite> LoadedCallback;
    /// <summary>
    /// With is_editor the icon is not loaded, but the merge callback is still attached and waits
    /// for a matching texture.
    /// </summary>
    public void SetIconName(string icon_name, bool is_static, bool is_editor = false)
    {
        m_icon_name = icon_name;
        m_is_static = is_static;
        if (!is_editor)
        {
            IconUtil.LoadIcon(transform, m_icon_name);
        }

        if (m_need_merge)
        {
            SetLoadedCallback(InitMergeFunc());
        }
    }

    /// <summary>
    /// Each non-null callback starts another WaitLoaded coroutine; a null callback clears the field
    /// without starting one.
    /// </summary>
    public void SetLoadedCallback(Action<UIBasicSprite> callback)
    {
        LoadedCallback = callback;
        if (LoadedCallback != null)
        {
            StartCoroutine(WaitLoaded());
        }
    }

    public void SetLoadMergeSize(bool need_merge,int width=0,int height=0)
    {
        m_need_merge = need_merge;
        m_limit_width = width;
        m_limit_height = height;
    }

    /// <summary>
    /// A non-static icon keeps the merge callback set here but starts no wait.
    /// </summary>
    private void OnEnable()
    {
        if (m_need_merge)
        {
            LoadedCallback = InitMergeFunc();
        }

        if (m_is_static)
        {
            IconUtil.LoadIcon(transform, m_icon_name);
            if (LoadedCallback != null)
            {
                StartCoroutine(WaitLoaded());
            }


        }
    }

    private Action<UIBasicSprite> InitMergeFunc()
    {
        // Scales the texture uniformly by the smaller of the width and height ratios so it fits
        // inside the limit box. A 200x100 texture with limit 100x100 gives ratios 0.5 and 1, so
        // the result is 100x50. A zero limit leaves that side free, so only the other ratio counts.
        Action<UIBasicSprite> LoadedCallback = (UIBasicSprite bs) =>
            {
                float w = 1.0f * m_limit_width / bs.mainTexture.width;
                float h = 1.0f * m_limit_height / bs.mainTexture.height;

                if (w == 0 || (h > 0 && w >= h))
                {
                    bs.width = (int)(bs.mainTexture.width * h);	// 以High为基准，、
                    bs.height = (int)(bs.mainTexture.height * h);
                }
                else
                {
                    bs.width = (int)(bs.mainTexture.width * w);
                    bs.height = (int)(bs.mainTexture.height * w);
                }


                return;
            };
        return LoadedCallback;
    }

    private IEnumerator WaitLoaded()
    {
        var bs = transform.GetComponent<UIBasicSprite>();
        if (bs != null)
        {
            // Waiting for the texture name to end with m_icon_name keeps the callback from sizing
            // a texture left from an earlier icon. Without a UIBasicSprite the callback never
            // runs.
            while (bs.mainTexture == null || !bs.mainTexture.name.EndsWith(m_icon_name))
            {
                yield return new WaitForEndOfFrame();
            }

            if (LoadedCallback != null)
            {
                LoadedCallback(bs);
            }
        }

    }


}
