/// <summary>
/// One running download of AssetDownloadManager. m_down_load_status holds a DOWNLOAD_STATUS as
/// int; DownloadHelper moves it on from DOWN_BEGIN and fills m_loaded_size and m_bytes.
/// </summary>
public class DownloadAssetInfo
{
    /// <summary>
    /// AssetUpdateManager.HandleDownloadList treats only DOWN_SUCESS as success.
    /// </summary>
    public enum DOWNLOAD_STATUS
    {
        DOWN_BEGIN = 0,
        DOWN_FORWARD = 1,
        DOWN_SUCESS = 2,
        DOWN_FAIL = 3,
    }

    public AssetInfo m_asset_info = null;
    public long m_begin_time = 0;
    public long m_last_begin_time = 0;
    public int m_down_load_status = (int)DOWNLOAD_STATUS.DOWN_BEGIN;
    public DownloadHelper m_download_helper = null;
    public int m_loaded_size = 0;
    public int m_last_loaded_size = 0;
    public byte[] m_bytes = null;
}
