/*
 * Saves downloaded asset bytes to disk on a background thread, off the main thread.
 * AddDownloadedList appends to a shared list under a lock. The thread polls that list every 10 ms,
 * takes the whole batch under the same lock and saves each item through
 * AssetUpdateManager.SaveAssetToDisk. It then hands successes and retryable failures back to
 * AssetUpdateManager. It ends when GameUtil.IsPlaying turns false or the disk is reported full.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Threading;

public class AssetUpdateClient
{
    static Thread m_save_file_thread = null;
    static List<DownloadAssetInfo> m_downloaded_list = new List<DownloadAssetInfo>();
    static object m_lock_downloaded_list = new object();

    public static void Init()
    {
        // Starts a thread only when none exists or the previous one has ended, so repeated Init
        // calls do not run two savers.
        if (m_save_file_thread == null || m_save_file_thread.IsAlive == false)
        {
            m_save_file_thread = new Thread(ProcessAssetsLoading2SaveFile);
            m_save_file_thread.Start();
        }
    }
    public static void AddDownloadedList(List<DownloadAssetInfo> downloaded_list)
    {
        lock (m_lock_downloaded_list)
        {
            m_downloaded_list.AddRange(downloaded_list);
        }
    }


    public static void ProcessAssetsLoading2SaveFile()
    {
        try
        {
            while (GameUtil.IsPlaying && AssetUpdateManager.m_disk_full == false)
            {
                if (m_downloaded_list.Count > 0)
                {
                    List<AssetInfo> reload_list = new List<AssetInfo>();
                    List<DownloadedAssetInfo> save_sucess_list = new List<DownloadedAssetInfo>();
                    List<DownloadAssetInfo> downloaded_list = new List<DownloadAssetInfo>();
                    lock (m_lock_downloaded_list)
                    {
                        // Copying and clearing under the lock lets the slow disk writes below run
                        // without blocking AddDownloadedList.
                        downloaded_list.AddRange(m_downloaded_list);
                        m_downloaded_list.Clear();
                    }

                    for (int i = 0, icount = downloaded_list.Count; i < icount; i++)
                    {
                        DownloadAssetInfo item = downloaded_list[i];
                        bool save_sucess = AssetUpdateManager.SaveAssetToDisk(item.m_bytes, item.m_asset_info, true);
                        if (save_sucess)
                        {
                            DownloadedAssetInfo asset = new DownloadedAssetInfo();
                            asset.m_asset_info = item.m_asset_info;
                            asset.m_is_local = false;
                            save_sucess_list.Add(asset);
                        }
                        else
                        {
                            Debug.LogError("-------------[Download]Save Download Fail:" + item.m_asset_info.m_asset_name);
                            // On a full disk the whole batch is abandoned: items already saved in
                            // it are not reported, the rest are skipped, and the loop condition
                            // then stops the thread.
                            if (AssetUpdateManager.m_disk_full)
                            {
                                save_sucess_list.Clear();
                                break;
                            }
                            else
                            {
                                // Any other save failure sends the asset back to be downloaded
                                // again.
                                reload_list.Add(item.m_asset_info);
                            }
                        }

                    }
                    if (save_sucess_list.Count > 0)
                    {
                        AssetUpdateManager.AddDownloadedInfoList(save_sucess_list);
                    }
                    if (reload_list.Count > 0)
                    {
                        AssetUpdateManager.AddReDownLoadedList(reload_list);
                    }
                }
                Thread.Sleep(10);
            }

        }
        catch (Exception ex)
        {
            // An exception ends the thread after being reported, and a later Init call can start a
            // fresh one.
            BuglyAgent.ReportException(ex, "ProcessAssetsLoading2SaveFile Error!");
        }
        Debuger.Log("[Download] Thread Stop");
    }
}
