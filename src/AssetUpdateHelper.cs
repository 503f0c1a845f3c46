using UnityEngine;

/// <summary>
/// Drives the asset update each frame: takes the finished downloads (to the save thread or back
/// to the redownload queue), records the saved files, then copies shipped files and requeues
/// failed ones. Once the disk is full nothing new is copied or requeued.
/// </summary>
public class AssetUpdateHelper : MonoBehaviour
{
    void Update()
    {
        AssetUpdateManager.HandleDownloadList();
        AssetUpdateManager.ProcessAssetsFileInfoUpdate();
        if (AssetUpdateManager.m_disk_full)
        {
            return;
        }
        AssetUpdateManager.ProcessAssetsCopyFromRaw();
        AssetUpdateManager.ProcessAssetsWaitReDownload();
    }
}
