/*
 * Polls every 0.1 s until an icon's asset bundle in the dyn_resource_icon package reports
 * downloaded. It then has IconCtrl.LoadIcon put the icon on this object, applies at most one
 * sizing mode and removes itself. IconCtrl.LoadIcon attaches this component and calls SetIcon when
 * the bundle is still missing. CacheTexInfo stores the UITexture's border and type and swaps in a
 * placeholder look while waiting; StopSetIcon or a finished load restores them.
 */
using UnityEngine;

public class DynamicLoadIcon : MonoBehaviour
{
    public static string m_pkg_name = "dyn_resource_icon";

    [SerializeField]
    private string m_icon_name;
    [SerializeField]
    private bool m_pixel_perfect;
    [SerializeField]
    private bool m_has_init;
    [SerializeField]
    private UITexture m_tex;
    [SerializeField]
    private Vector4 m_border;
    [SerializeField]
    private UIBasicSprite.Type m_tex_type;
    [SerializeField]
    private float m_icon_size = -1;
    [SerializeField]
    private float m_icon_relative_size = -1;

    /// <summary>
    /// Clears the size limit and pixel-perfect flag, so SetIconLimitSize or SetPixelPerfect only
    /// take effect when called after this; the relative size is kept. CancelInvoke also drops a
    /// pending DelayLoadIcon.
    /// </summary>
    public void SetIcon(string icon_name)
    {
        this.m_pixel_perfect = false;
        this.m_icon_size = -1;
        m_icon_name = icon_name;
        CancelInvoke();
        InvokeRepeating("CheckLoadIcon", 0, 0.1f);
    }

    public void StopSetIcon()
    {
        CancelInvoke();
        if (m_has_init)
        {
            m_tex = transform.GetComponent<UITexture>();
            if (m_tex != null)
            {
                m_tex.border = m_border;
                m_tex.type = m_tex_type;
            }
            m_has_init = false;
        }
    }

    /// <summary>
    /// Loads after 0.2 s without checking whether the bundle has been downloaded.
    /// </summary>
    public void DelayLoadIcon()
    {
        Invoke("RealDelayLoadIcon", 0.2f);
    }

    private void RealDelayLoadIcon()
    {
        IconCtrl.LoadIcon(transform, m_icon_name);
    }

    private void CheckLoadIcon()
    {
        if(AssetUpdateManager.IsAssetDownloaded(m_pkg_name, m_icon_name + ".assetbundle", false, 10))
        {
            if (m_has_init)
            {
                m_tex = transform.GetComponent<UITexture>();
                if(m_tex != null)
                {
                    m_tex.border = m_border;
                    m_tex.type = m_tex_type;
                }
            }
            IconCtrl.LoadIcon(transform, m_icon_name);
            // Sizing priority is a fixed limit first, then a positive relative size, then pixel
            // perfect.
            if (m_icon_size != -1)
            {
                UiUtil.AdjustToMaxSize(transform, m_icon_size);
            }
            else if (m_icon_relative_size > 0f)
            {
                UiUtil.SetObjAdaptTexture(transform, m_icon_relative_size);
            }
            else if (m_pixel_perfect)
            {
                UiUtil.MakePixelPerfect(transform);
            }
            CancelInvoke();
            // Removing the component ends the polling for good.
            DestroyImmediate(this);
        }
    }

    public void SetIconLimitSize(float size)
    {
        this.m_icon_size = size;
    }

    public void SetIconRelativeSize(float size)
    {
        this.m_icon_relative_size = size;
    }

    public void SetPixelPerfect()
    {
        m_pixel_perfect = true;
    }

    public void CacheTexInfo()
    {
        // Runs only once until StopSetIcon clears m_has_init, so the saved border and type are the
        // originals and not the placeholder.
        if (!m_has_init)
        {
            m_tex = transform.GetComponent<UITexture>();
            if (m_tex != null)
            {
                m_border = m_tex.border;
                m_tex_type = m_tex.type;
                m_tex.border = new Vector4(6, 6, 6, 6);
                m_tex.type = UIBasicSprite.Type.Focus;
                m_has_init = true;
            }
        }
    }
}
