using UnityEngine;
using System.Collections;

/// <summary>
/// Downloads one asset through WWW in a coroutine run by the AssetDownloadHelper component.
/// While loading the item is DOWN_FORWARD and m_loaded_size follows the progress (no growth for
/// 15 s is a timeout to AssetDownloadManager); it ends DOWN_SUCESS with m_bytes, or DOWN_FAIL.
/// </summary>
public class DownloadHelper
{
    bool m_is_stop = false;

    public void BeginDownLoad(DownloadAssetInfo info)
    {
        m_is_stop = false;
        AssetDownloadHelper runner = Manager.GetManagerObj().GetComponent<AssetDownloadHelper>();
        runner.StartCoroutine(DownLoad(info));
    }

    IEnumerator DownLoad(DownloadAssetInfo info)
    {
        string url = AssetUpdateManager.GetRealUrl(info.m_asset_info);
        WWW www = new WWW(url);
        info.m_down_load_status = (int)DownloadAssetInfo.DOWNLOAD_STATUS.DOWN_FORWARD;
        while (!www.isDone)
        {
            info.m_loaded_size = (int)(www.progress * info.m_asset_info.m_size);
            yield return null;
            if (m_is_stop)
            {
                yield break;
            }
        }
        if (!string.IsNullOrEmpty(www.error))
        {
            Debuger.LogError("[Download]error:" + www.error + ", " + url);
            info.m_down_load_status = (int)DownloadAssetInfo.DOWNLOAD_STATUS.DOWN_FAIL;
        }
        else
        {
            info.m_bytes = www.bytes;
            info.m_loaded_size = info.m_bytes.Length;
            info.m_down_load_status = (int)DownloadAssetInfo.DOWNLOAD_STATUS.DOWN_SUCESS;
        }
    }

    /// <summary>
    /// Called when the manager drops the item (done, failed or timed out): a download still
    /// running is left and its result ignored.
    /// </summary>
    public void UnInit()
    {
        m_is_stop = true;
    }
}
