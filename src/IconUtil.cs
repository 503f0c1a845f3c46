/*
 * Loads an icon onto a transform through ResourceManager. When the named icon fails to load, it
 * falls back to a fixed default icon and lets the object's DynamicLoadIcon cache its texture info.
 * GetDefaultName derives a family fallback from a dash-separated name by replacing its last part
 * with 0, then checks the result against AssetUpdateManager.
 */
using UnityEngine;

public class IconUtil
{
    static private string m_pkg_name = "dyn_resource_icon";
    static private string m_default_icon = "1000-1";
    static private string m_bg_default = 1000 + "-" + 1000;
    //获取图标
    public static void LoadIcon(Transform obj, string icon_name)
    {
        if (icon_name == null)
            icon_name = string.Empty;
        if (ResourceManager.LoadIcon(obj, icon_name, string.Empty))
        {
            return;
        }

        //小图不存在, 用默认替换
        ResourceManager.LoadIcon(obj, m_default_icon, string.Empty, true);
        //如果显示转换为不可见显示默认图
        DynamicLoadIcon icon = Util.GetOneWidget<DynamicLoadIcon>(obj);
        // The cache step runs only on the fallback path.
        if (icon != null)
        {
            icon.CacheTexInfo();
        }
    }

    /// <summary>
    /// For "1200-3-5" the result is "1200-3-0". That name is returned when it is not a known asset
    /// key or is already downloaded in the icon package; otherwise the default icon is returned.
    /// Prefixes 1001 and 105 return the background default instead.
    /// </summary>
    private static string GetDefaultName(string icon_name)
    {
        if (icon_name.Contains("-"))
        {
            string[] arr = icon_name.Split('-');
            int key = -1;
            int.TryParse(arr[0], out key);
            if (key == -1)
            {
                return icon_name;
            }
            switch (key)
            {
                case 1001:
                case 105:
                    return m_bg_default;
            }

            string default_name = key.ToString();
            // Rejoins every part except the last, so the trailing part is the only one replaced.
            for (int i = 0; i < arr.Length - 1; i++)
            {
                if (i == 0)
                {
                    default_name = arr[i];
                }
                else
                {
                    default_name = default_name + "-" + arr[i];
                }
            }
            default_name = default_name + "-" + 0;
            bool ret = AssetUpdateManager.HasAssetKey(default_name);
            if (ret)
            {
                if (AssetUpdateManager.IsAssetDownloaded(m_pkg_name, default_name + ".assetbundle"))
                {
                    return default_name;
                }
                else
                {
                    return m_default_icon;
                }
            }
            else
            {
                return default_name;
            }
        }

        return icon_name;
    }
}
