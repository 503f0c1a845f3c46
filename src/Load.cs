using UnityEngine;

/// <summary>
/// Opens a downloaded asset bundle from where AssetUpdateManager saved it
/// ({persistentDataPath}/AssetBundles/Android/<pkg>/<lower-case name>); assetBundle is null when
/// the file cannot be opened.
/// </summary>
public class Load
{
    public AssetBundle assetBundle;

    public Load(string pkg_name, string asset_name)
    {
        assetBundle = AssetBundle.LoadFromFile(AssetUpdateManager.GetAssetFullName(pkg_name, asset_name));
    }
}
