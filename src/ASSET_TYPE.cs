/// <summary>
/// AssetInfo.m_asset_type: a single file, or a package archive (always downloaded, never copied
/// from the app).
/// </summary>
public enum ASSET_TYPE
{
    FILE,
    PKG
}
