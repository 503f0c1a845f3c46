/*
 * Waits for a prefab's asset bundle in the asset_bundle package, checking every 0.1 s after a 0.1
 * s delay. It then either instantiates the prefab under this object through PrefabCtrl.LoadPrefab
 * or loads it through ResourceManager.Load, and removes itself. The bundle name is the path with
 * '/' turned into '%', e.g. ui/shop becomes ui%shop.assetbundle.
 */
using UnityEngine;

public class DynamicLoadPrefab : MonoBehaviour
{
    public static string m_pkg_name = "asset_bundle";

    [SerializeField]
    private string m_prefab_name;
    [SerializeField]
    private Callback<GameObject> m_callback;
    [SerializeField]
    private Callback<Object> m_resource_callback;
    [SerializeField]
    private string m_prefab_path;

    public void SetPrefab(string prefab_path,Callback<GameObject> callback)
    {
        m_prefab_path = prefab_path;
        m_prefab_name = m_prefab_path.Replace("/", "%");
        m_callback = callback;
        // Cancels only its own check, but whichever check finishes first calls CancelInvoke() and
        // destroys the component, which ends the other check as well.
        CancelInvoke("CheckLoadPrefab");
        InvokeRepeating("CheckLoadPrefab", 0.1f,0.1f);
    }

    public void LoadResource(string prefab_path, Callback<Object> callback)
    {
        m_prefab_path = prefab_path;
        m_prefab_name = m_prefab_path.Replace("/", "%");
        m_resource_callback = callback;
        CancelInvoke("CheckLoadResource");
        InvokeRepeating("CheckLoadResource", 0.1f, 0.1f);
    }

    public void StopSetPrefab()
    {
        CancelInvoke();
    }

    private void CheckLoadPrefab()
    {
        if(AssetUpdateManager.IsAssetDownloaded(m_pkg_name, m_prefab_name + ".assetbundle", false, 10))
        {
            PrefabCtrl.LoadPrefab(transform, m_prefab_path, m_callback);
            CancelInvoke();
            DestroyImmediate(this);
        }
    }

    private void CheckLoadResource()
    {
        if (AssetUpdateManager.IsAssetDownloaded(m_pkg_name, m_prefab_name + ".assetbundle", false, 10))
        {
            ResourceManager.Load(m_prefab_path, m_resource_callback);
            CancelInvoke();
            DestroyImmediate(this);
        }
    }
}
