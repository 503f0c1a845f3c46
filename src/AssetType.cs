/// <summary>
/// How a downloaded asset is read, by its extension (AssetUpdateManager.GetAssetType); NONE when
/// it is not available.
/// </summary>
public enum AssetType
{
    NONE,
    TEXT,
    TEXTURE,
    ASSETBUNDLE,
    BYTES
}
