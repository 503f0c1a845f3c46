/*
 * Queues asset downloads by priority and runs at most two at once, driven every frame by the
 * AssetDownloadHelper component that Init attaches to the manager object. AddWaitList places
 * requests in the waiting list, and ProcessAssetsWait2Downloading moves at most one head entry per
 * frame into the downloading list and starts a DownloadHelper on it.
 * ProcessAssetsDownloadingStatus then sweeps the downloading list and hands finished, failed and
 * stalled entries to the callback from SetDownLoadedCallback, which must be set before anything
 * starts downloading.
 */
using UnityEngine;
using System.Collections.Generic;

public class AssetDownloadManager
{
    static List<AssetInfo> m_wait_download_list = new List<AssetInfo>();
    static List<DownloadAssetInfo> m_downloading_list = new List<DownloadAssetInfo>();

    /// <summary>
    /// Sum of m_loaded_size over downloads still in progress, rebuilt on every status sweep and
    /// read through GetDownloadingSize.
    /// </summary>
    static int m_needful_assets_loading_size = 0;
    static Callback<List<DownloadAssetInfo>> m_downloaded_call_back = null;

    public static void Init()
    {
        Manager.GetManagerObj().AddComponent<AssetDownloadHelper>();
        m_needful_assets_loading_size = 0;
    }

    /// <summary>
    /// Keeps the list sorted by descending priority; an equal priority goes after existing entries,
    /// so ties download first-in first-out. An asset already downloading is not added again, and
    /// one still waiting moves to its new place.
    /// </summary>
    public static void AddWaitList(AssetInfo asset_info)
    {
        if (m_downloading_list.Exists(x => x.m_asset_info.m_pkg_name == asset_info.m_pkg_name &&
                                           x.m_asset_info.m_asset_name == asset_info.m_asset_name))
        {
            return;
        }
        m_wait_download_list.RemoveAll(x => x.m_pkg_name == asset_info.m_pkg_name &&
                                            x.m_asset_name == asset_info.m_asset_name);
        // Counts the leading entries whose priority is at least the new one; for example,
        // priorities [5, 5, 3] and a new 5 give index 2, so it goes before the 3.
        int index = 0;
        for (int i = 0; i < m_wait_download_list.Count; i++)
        {
            if (m_wait_download_list[i].m_priority >= asset_info.m_priority)
            {
                index++;
            }
            else
            {
                break;
            }
        }

        m_wait_download_list.Insert(index, asset_info);
    }

    static bool HasReachLimit()
    {
        // Caps concurrent downloads at two; any further assets stay in m_wait_download_list.
        return m_downloading_list.Count >= 2;
    }

    public static void ProcessAssetsWait2Downloading()
    {
        if (m_wait_download_list.Count > 0 && !HasReachLimit())
        {
            AssetInfo wait_asset = m_wait_download_list[0];
            DownloadAssetInfo downloading_asset = new DownloadAssetInfo();
            downloading_asset.m_asset_info = m_wait_download_list[0];
            // Incremented on every start, so the same AssetInfo object counts each attempt made
            // with it.
            downloading_asset.m_asset_info.m_retry_times++;

            downloading_asset.m_begin_time = TimerManager.UnixTime();
            // m_last_begin_time opens the current stall-check window, while m_begin_time stays
            // fixed for the total cost logged on time-out.
            downloading_asset.m_last_begin_time = downloading_asset.m_begin_time;
            downloading_asset.m_down_load_status = (int)DownloadAssetInfo.DOWNLOAD_STATUS.DOWN_BEGIN;
            downloading_asset.m_download_helper = new DownloadHelper();

            m_wait_download_list.RemoveAt(0);
            m_downloading_list.Add(downloading_asset);
            downloading_asset.m_download_helper.BeginDownLoad(downloading_asset);
        }
    }

    public static void ProcessAssetsDownloadingStatus()
    {
        if (m_downloading_list.Count > 0)
        {
            m_needful_assets_loading_size = 0;

            long time = TimerManager.UnixTime();
            List<DownloadAssetInfo> downloaded_list = new List<DownloadAssetInfo>();
            // Walks backwards so that RemoveAt(i) does not shift entries still to be visited.
            for (int i = m_downloading_list.Count - 1; i >= 0; i--)
            {
                bool remove_asset = false;
                DownloadAssetInfo asset = m_downloading_list[i];
                if (asset.m_down_load_status == (int)DownloadAssetInfo.DOWNLOAD_STATUS.DOWN_SUCESS)
                {
                    downloaded_list.Add(asset);
                    remove_asset = true;
                }
                else if (asset.m_down_load_status == (int)DownloadAssetInfo.DOWNLOAD_STATUS.DOWN_FORWARD)
                {
                    // Stall check: once at least 15 TimerManager.UnixTime units have passed in the
                    // window, a download that loaded nothing new is dropped, otherwise a new
                    // window starts at the current byte count; for example, 1000 bytes at the
                    // window start and still 1000 now means a time-out.
                    if (time - asset.m_last_begin_time >= 15)
                    {
                        if (asset.m_loaded_size - asset.m_last_loaded_size == 0)
                        {
                            remove_asset = true;
                            downloaded_list.Add(asset);
                            string msg = "[Download]Time Out Download:" + asset.m_asset_info.m_asset_name + ", cost time:" + (time - asset.m_begin_time);
                            Debuger.LogError(msg);
                            UDPSender.sendMessageOnlyDeviceid(msg);
                        }
                        else
                        {
                            asset.m_last_begin_time = time;
                            asset.m_last_loaded_size = asset.m_loaded_size;
                        }
                    }
                    m_needful_assets_loading_size += asset.m_loaded_size;
                }
                else if (asset.m_down_load_status == (int)DownloadAssetInfo.DOWNLOAD_STATUS.DOWN_FAIL)
                {
                    remove_asset = true;
                    downloaded_list.Add(asset);
                    Debug.LogError("-------------[Download]Fail Download:" + asset.m_asset_info.m_asset_name);
                }

                // Finished, timed-out and failed entries all leave the list and release their
                // helper, so the callback must tell them apart by m_down_load_status.
                if (remove_asset)
                {
                    asset.m_download_helper.UnInit();
                    m_downloading_list.RemoveAt(i);
                }
            }
            // Called on every sweep while anything is downloading, even when downloaded_list is
            // empty.
            m_downloaded_call_back(downloaded_list);
        }
    }
    public static int GetDownloadingSize()
    {
        return m_needful_assets_loading_size;
    }

    public static void SetDownLoadedCallback(Callback<List<DownloadAssetInfo>> callback)
    {
        m_downloaded_call_back = callback;
    }

}

public class AssetDownloadHelper:MonoBehaviour
{

    private void Update()
    {
        AssetDownloadManager.ProcessAssetsWait2Downloading();
        AssetDownloadManager.ProcessAssetsDownloadingStatus();
    }
}
