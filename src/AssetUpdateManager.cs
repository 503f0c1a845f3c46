/*
 * Keeps the device's downloadable assets in step with the server's metadata. Init loads three JSON
 * records from the persistent save folder: package info, per-file info and the server file list.
 * When those fail validation it falls back to the copies bundled under streaming assets, then
 * registers the download callback. LoadMeta and CheckBaseFile compare server entries against the
 * local records and either queue a copy from the bundled folder or queue a download through
 * AssetDownloadManager. Results come back through lock-guarded hand-over lists; HandleDownloadList
 * and ProcessAssetsFileInfoUpdate drain them, fold them into the in-memory JSON and save it. Asset
 * keys are "name---params" strings, and flags in the params choose force, zip and compress
 * handling.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using System.Text.RegularExpressions;
using Pathfinding.Ionic.Zip;



/// <summary>
/// All state is static. Init must run before the other members, since it sets the save path and
/// creates the JSON records that most methods index without null checks.
/// </summary>
public class AssetUpdateManager
{
    /// <summary>
    /// Folder of the assets bundled with the build. The raw JSON records and the raw asset copies
    /// are read from here, and GetRawAssetPath returns it when a bundled copy's md5 matches the
    /// server's.
    /// </summary>
    public static string ASSETS_RELEASE_PATH
    {
        get
        {
            return Application.streamingAssetsPath + "/AssetSvr/Android/";
        }
    }

    /// <summary>
    /// The feature strings are matched with Contains against an asset's param text (the part after
    /// SPLIT), so ".force.zip" flags both force and zip. The last five are file extensions that
    /// GetAssetType switches on.
    /// </summary>
    public const string FEATURE_FORCE = ".force";
    const string FEATURE_ZIP = ".zip";
    const string FEATURE_COMPRESS = ".compress";
    public const string FEATURE_OPTION = ".option";
    const string FEATURE_ASSETBUNDLE = ".assetbundle";
    const string FEATURE_TEXT = ".txt";
    const string FEATURE_LUA = ".lua";
    const string FEATURE_PNG = ".png";
    const string FEATURE_BYTES = ".bytes";


    /// <summary>
    /// SPLIT separates a bare asset name from its params in keys such as "a.png---.force.zip".
    /// Regex.Split uses it as a pattern, which here matches three literal hyphens.
    /// </summary>
    public const string SPLIT = "---";
    public const string ASSET_PKG_NAME = "asset_info_pkg.json";
    public const string ASSET_FILE_NAME = "asset_info_file.json";
    public const string SVR_FILE_LIST_NAME = "svr_file_list.json";
    public const string FILE_LIST_NAME = "file_list.json";
    /// <summary>
    /// LoadMeta builds package file names with this suffix. For package "ui" and base version "3",
    /// the recorded key is "ui.zip" and the download name is "ui.3.zip".
    /// </summary>
    public const string FORCE_ZIP_NAME = ".zip";
  
    /*
        packInfo.json
        {   pkg:
            {    pkg_name:
                {    md5:"",
	                 size:111,
                     op_md5:"",
	             },
                ...
	        },
            url:"http://...",
        }
    */

    /*
            assetInfo.json
            {
                pkg:
                {   base (pkg_name):
                    {     /////release only file is base
                           filename(asset/path/filename(ex:png etc.)---param(ex:.force.zip.compress etc.)) :
                            {  md5:"",
                               size:111,
	                           ts:1111,
                          op_md5:"",
	                        },
	                 }
	             }           
                 url:"http://...",
             }
      */

    static string m_base_pkg_name = "base";
    /// <summary>
    /// Shape {pkg:{name:{md5,size,op_md5}}}, as saved in asset_info_pkg.json. NeedUpdatePkgAsset
    /// compares op_md5 against it, and UpdateAssetInfo writes the server metadata entry into it
    /// after a package is saved.
    /// </summary>
    static JSONObject m_local_pkg_data = null;               //local pkg path = packInfo.json
    /// <summary>
    /// Keyed first by package name, then by full asset key, with no "pkg" wrapper. It records what
    /// has been written to disk, and NeedUpdateAsset compares its md5 with the server's.
    /// </summary>
    static JSONObject m_local_file_data = null;              //local asset file path = asset_info_file.json
    /// <summary>
    /// Bundled per-file record, with the same package-then-key shape as the local file record.
    /// GetRawAssetPath uses it to decide whether a bundled copy can replace a download.
    /// </summary>
    static JSONObject m_raw_file_data = null;                // asset_info_file.json
    /// <summary>
    /// Shape {url, url_bak, pkg:{pkg_name:{asset_key:{md5,size,ts}}}}: the server's file list as
    /// last merged. GetAssetInfo and UpdateAssetInfo look entries up here.
    /// </summary>
    static JSONObject m_local_server_file_data = null;       //local file_list.json path = file_list.json
    /// <summary>
    /// Staging area that SaveServerFileList fills when a package zip is unpacked. It is guarded by
    /// m_lock_temp_server_data and is merged into the server list, then reset, by
    /// UpdateSeverFileData.
    /// </summary>
    static JSONObject m_temp_server_file_data = null;        //temp file_list.json for new file_list.json

    /// <summary>
    /// Set when any asset of the "base" package is queued for download. Outside callers read and
    /// clear it through NeedReloadBase.
    /// </summary>
    static bool m_need_reload_base = false;

    /// <summary>
    /// Mirrors what was handed to AssetDownloadManager, so TryDownLoadAsset can dedupe and
    /// HandleDownloadList can remove finished entries. Unlike the redownload list it is used
    /// without a lock.
    /// </summary>
    static List<AssetInfo> m_wait_download_list = new List<AssetInfo>();    //wait for download queue
    static List<AssetInfo> m_wait_copy_list = new List<AssetInfo>();        //wait for copy from raw
    static List<AssetInfo> m_wait_redownload_list = new List<AssetInfo>();        //wait for redownload
    static private object m_lock_wait_redownload_list = new object();
    static private object m_lock_temp_server_data = new object();

    /// <summary>
    /// Byte counters for progress. The total grows when items are queued for copy or download. The
    /// loaded count grows when a bundle copy succeeds or when downloaded file info is saved.
    /// IsFinishedBaseUpdate compares the two.
    /// </summary>
    static int m_needful_assets_total_size = 0;                              //wait load total size
    static int m_needful_assets_loaded_size = 0;                             //wait load loaded size

    /// <summary>
    /// DownloadedCallback fills this list and HandleDownloadList drains it, both under
    /// m_lock_downloaded_list.
    /// </summary>
    static List<DownloadAssetInfo> m_handle_download_list = new List<DownloadAssetInfo>();
    static private object m_lock_downloaded_list = new object();

    /// <summary>
    /// Order matters here: SetAssetPath runs before the reads because every local record name is
    /// built from the save path.
    /// </summary>
    public static void Init()
    {
        m_needful_assets_total_size = 0;

        m_local_pkg_data = new JSONObject();
        m_local_file_data = new JSONObject();
        m_local_server_file_data = new JSONObject();
        m_raw_file_data = new JSONObject();

        //reset local asset's save path
        SetAssetPath();

        ReadLocalAssetsInfo(ref m_local_pkg_data, GetAssetPkgName());
        ReadLocalAssetsInfo(ref m_local_file_data, GetAssetFileName());
        ReadLocalAssetsInfo(ref m_local_server_file_data, GetSvrFileListName());

        // The file record is checked on its own. A failure resets it to empty and, in release
        // builds, wipes the saved files, but it does not trigger the raw fallback below.
        ValidityCheckAndSetRight(ref m_local_file_data);
        // The || short-circuits, so when the package record fails the server list is not checked
        // before both are replaced from the bundle. Each failed check also empties its argument
        // and may delete every file under the save path, so a bad record makes everything be
        // fetched again.
        if (!CheckPkgAndSetRight(ref m_local_pkg_data) || !CheckLocalFileAndSetRight(ref m_local_server_file_data))
        {
            //local info file is not right , load raw data 
            ReadRawAssetsInfo(ref m_local_pkg_data, ASSETS_RELEASE_PATH + ASSET_PKG_NAME);
            ReadRawAssetsInfo(ref m_local_server_file_data, ASSETS_RELEASE_PATH + SVR_FILE_LIST_NAME);
            if (CheckPkgAndSetRight(ref m_local_pkg_data) && CheckLocalFileAndSetRight(ref m_local_server_file_data))
            {
                //when raw assetinfo file is right , save 
                CFileUtil.SaveDecryptString(m_local_pkg_data.ToString(), GetAssetPkgName());
                CFileUtil.SaveDecryptString(m_local_server_file_data.ToString(), GetSvrFileListName());
            }
            else
            {
                // If even the bundled records are invalid, both start empty. Every package then
                // counts as needing an update, and GetAssetInfo finds nothing until a package is
                // unpacked.
                m_local_pkg_data = new JSONObject(JSONObject.Type.OBJECT);
                m_local_server_file_data = new JSONObject(JSONObject.Type.OBJECT);
            }
        }

        // The bundled per-file record is read from streaming assets on every Init and is never
        // cached in the save folder.
        ReadRawAssetsInfo(ref m_raw_file_data, ASSETS_RELEASE_PATH + ASSET_FILE_NAME);

        // Clearing the queues, counters and both flags lets a repeated Init start a fresh pass.
        ClearDownloadData();
        m_disk_full = false;
        m_stop_download = false;

        Manager.GetManagerObj().AddComponent<AssetUpdateHelper>();

        AssetDownloadManager.Init();
        AssetUpdateClient.Init();

        AssetDownloadManager.SetDownLoadedCallback(DownloadedCallback);
    }

    /// <summary>
    /// Only raises the flag. Init lowers it again.
    /// </summary>
    public static void SetDiskFull()
    {
        m_disk_full = true;
    }

    public static void UnInit()
    {
        ClearDownloadData();
    }

    /// <summary>
    /// When the file is missing, data is left untouched, so callers keep the empty JSONObject that
    /// Init created. A decrypt or read failure is logged and reported, and the data is then parsed
    /// from an empty string.
    /// </summary>
    private static void ReadLocalAssetsInfo(ref JSONObject data, string path)
    {
        UnityEngine.Debug.LogWarning("AssetUpdateManager::ReadLocalAssetsInfo");

        if (File.Exists(path))
        {
            string json_data = string.Empty;
            try
            {
                json_data = CFileUtil.LoadDecryptString(path);
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogError(ex.ToString());
                json_data = string.Empty;
                BuglyReportManager.AddException(ex);
            }
            data = new JSONObject(json_data);
        }
    }

    /// <summary>
    /// Unlike the local reader, this neither checks that the file exists nor catches exceptions. A
    /// null or empty result gives an empty object instead of a parse.
    /// </summary>
    public static void ReadRawAssetsInfo(ref JSONObject data, string path)
    {
        string json_data = CFileUtil.LoadDecryptString(path);

        if (!string.IsNullOrEmpty(json_data))
        {
            data = new JSONObject(json_data);
        }
        else
        {
            data = new JSONObject(JSONObject.Type.OBJECT);
        }
    }

    /// <summary>
    /// Expects a package-to-asset-to-info tree: every value must itself pass CheckDataValid. It
    /// fails on null, on a non-object, or at the first bad package. On failure it replaces data
    /// through ref with an empty object and clears the local files. An empty object passes.
    /// </summary>
    static bool ValidityCheckAndSetRight(ref JSONObject data)
    {
        bool result = true;
        if (data == null || data.type != JSONObject.Type.OBJECT)
        {
            result = false;
        }
        else
        {
            BetterList<string> file_list = data.keys;
            for (int i = 0, len = data.keys_count; i < len; i++)
            {
                JSONObject asset_item_json = data[file_list[i]];
                if (!CheckDataValid(asset_item_json))
                {
                    result = false;
                    break;
                }
            }
        }

        if (!result)
        {
            data = new JSONObject(JSONObject.Type.OBJECT);
            CleanLocalAsset();
        }

        return result;
    }

    /// <summary>
    /// Only the "pkg" subtree is validated, but on failure the whole record, url fields included,
    /// is replaced with an empty object.
    /// </summary>
    static bool CheckLocalFileAndSetRight(ref JSONObject data)
    {
        JSONObject pkg_file_data = data["pkg"];
        bool result = ValidityCheckAndSetRight(ref pkg_file_data);
        if (!result)
        {
            data = new JSONObject(JSONObject.Type.OBJECT);
            CleanLocalAsset();
        }
        return result;
    }

    /// <summary>
    /// The package record is one level shallower than the file records: "pkg" maps names straight
    /// to {md5,size}, so CheckDataValid is applied to it directly.
    /// </summary>
    static bool CheckPkgAndSetRight(ref JSONObject data)
    {
        bool result = CheckDataValid(data["pkg"]);

        if (!result)
        {
            data = new JSONObject(JSONObject.Type.OBJECT);
            CleanLocalAsset();
        }
        return result;
    }

    /// <summary>
    /// Every child must have both md5 and size, and extra fields are ignored. For example
    /// {"base":{"md5":"x","size":1}} passes while {"base":{"md5":"x"}} fails. Null or non-object
    /// input fails, and an empty object passes.
    /// </summary>
    static bool CheckDataValid(JSONObject data)
    {
        bool result = true;
        if (data == null || data.type != JSONObject.Type.OBJECT)
        {
            result = false;
        }
        else
        {
            BetterList<string> file_list = data.keys;
            for (int i = 0, len = data.keys_count; i < len; i++)
            {
                string file_name = file_list[i];
                JSONObject asset_item_json = data[file_name];
                if (!asset_item_json.HasField("md5"))
                {
                    result = false;
                    break;
                }
                if (!asset_item_json.HasField("size"))
                {
                    result = false;
                    break;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Deletes every file under the save path, subfolders included, but leaves the directories in
    /// place. It does nothing unless Const.IS_RELEASE is set, so other builds keep their files even
    /// when records are reset.
    /// </summary>
    static void CleanLocalAsset()
    {
        if (Const.IS_RELEASE)
        {
            DirectoryInfo asset_dir = new DirectoryInfo(GetAssetPath());
            FileInfo[] files = asset_dir.GetFiles("*.*", SearchOption.AllDirectories);
            foreach (FileInfo file in files)
            {
                File.Delete(file.FullName);
            }
        }
    }

    static string GetAssetFileName()
    {
        return GetAssetPath() + ASSET_FILE_NAME;
    }

    static string GetAssetPkgName()
    {
        return GetAssetPath() + ASSET_PKG_NAME;
    }

    static string GetSvrFileListName()
    {
        return GetAssetPath() + SVR_FILE_LIST_NAME;
    }

    static string GetAssetPath()
    {
        return m_asset_save_path;
    }

    static string m_asset_save_path = string.Empty;
    /// <summary>
    /// Builds "&lt;persistentDataPath&gt;/AssetBundles/Android/" and creates it if absent.
    /// GetAssetPath returns an empty string until this has run.
    /// </summary>
    static void SetAssetPath()
    {
        m_asset_save_path = Application.persistentDataPath + "/AssetBundles/";
        m_asset_save_path += "Android/";
        if (!Directory.Exists(m_asset_save_path))
        {
            UnityEngine.Debug.Log("create asset path=" + m_asset_save_path);
            CFileUtil.CreateDirectory(m_asset_save_path);
        }
    }

    /// <summary>
    /// Resets the progress counters, then visits each package in the server metadata. It records
    /// the key "&lt;pkg&gt;.zip" and compares op_md5 with the local package record, and a package
    /// that differs is queued for download at priority 1. After login, if reload_flag is 1, the
    /// first package that differs broadcasts "system:reload" and returns, so later packages go
    /// unchecked and nothing is queued by this call.
    /// </summary>
    public static void LoadMeta()
    {
        m_needful_assets_total_size = 0;
        m_needful_assets_loaded_size = 0;

        JSONObject metadata = SvrMetaManager.GetMetaData();
        JSONObject new_pkg_info = metadata["pkg"];

        if (new_pkg_info != null && new_pkg_info.type == JSONObject.Type.OBJECT)
        {
            // The url, version and flag fields are read only when "pkg" is an object, and they are
            // indexed without null checks.
            m_load_pkg_url = metadata["url"].str;
            m_load_pkg_bak_url = metadata["url_bak"].str;
            m_pkg_version = metadata["version"].str;
            m_base_version = metadata["base_version"].str;

            bool reload_flag = metadata["reload_flag"].n1 == 1;
            BetterList<string> new_pkg_key_list = new_pkg_info.keys;
            for (int i = 0, item_count = new_pkg_info.keys_count; i < item_count; i++)
            {
                string pkg_name = new_pkg_key_list[i];
                // The recorded key has no version, while the AssetInfo name does. GetRealUrl uses
                // m_asset_name for packages, so the download path carries the version. For
                // example, package "ui" with base_version "3" is fetched as "ui/ui.3.zip".
                RecordPkgAsset(pkg_name,
                               string.Format("{0}{1}", pkg_name, FORCE_ZIP_NAME));

                AssetInfo ai = ParseAssetPkgInfo(new_pkg_info[pkg_name], pkg_name,
                                                    string.Format("{0}.{1}{2}", pkg_name, m_base_version, FORCE_ZIP_NAME));
                if (NeedUpdatePkgAsset(new_pkg_info[pkg_name], pkg_name))
                {
					if (BinDatabase.LoginOver) {
						if (reload_flag) {
							MsgManager.Broadcast ("system:reload", null);
							return;
						}
					}
                    UpdateAssetToLocal(ai);
                }
            }
        }
    }

    /// <summary>
    /// Persists the version that LoadMeta read, so it only has a meaningful value after LoadMeta
    /// has run.
    /// </summary>
    public static void UpdatePkgVersion()
    {
        ConfigUtil.ModifyField(ConfigType.MetaVersion, JSONObject.StringJson(m_pkg_version));
        SvrMetaManager.MetaVersion = m_pkg_version;
    }

    /// <summary>
    /// asset_key_dic maps a package name to the path prefixes that should be fetched. Each server
    /// entry is recorded, then considered if its key contains ".force" or starts with one of the
    /// prefixes. A considered entry is queued when its local file is missing or stale. Packages
    /// absent from the dictionary get an empty prefix list, so only their forced items are
    /// considered.
    /// </summary>
    public static void CheckBaseFile(Dictionary<string, List<string>> asset_key_dic)
    {
        JSONObject server_file_pkg_data = m_local_server_file_data["pkg"];
        if (server_file_pkg_data != null && server_file_pkg_data.type != JSONObject.Type.NULL)
        {
            // In non-release asset builds this fills in entries from the generated debug record,
            // and existing server entries keep their values.
            CheckAndMergeDebugJson(ref server_file_pkg_data);

            // GetRealUrl uses these base URLs for single files. SaveServerFileList may later
            // overwrite them with a package's own URLs.
            m_load_url = m_local_server_file_data["url"].str;
            m_load_bak_url = m_local_server_file_data["url_bak"].str;
            BetterList<string> pkg_key_list = server_file_pkg_data.keys;
            for (int i = 0, pkg_key_count = server_file_pkg_data.keys_count; i < pkg_key_count; i++)
            {
                string pkg_name = pkg_key_list[i];   //base or other pkg key

                List<string> sub_keys_list = new List<string>();
                if (asset_key_dic.ContainsKey(pkg_name))
                {
                    sub_keys_list = asset_key_dic[pkg_name];
                }
                JSONObject cur_server_json = server_file_pkg_data[pkg_name];

                BetterList<string> item_key_list = cur_server_json.keys;

                for (int j = 0, item_key_count = cur_server_json.keys_count; j < item_key_count; j++)
                {
                    string asset_key = item_key_list[j];
                    RecordAssetKey(pkg_name, asset_key);
                    if (HasFeature(asset_key, FEATURE_FORCE) || //force it first(avoid boss pic,effect,etc.)
                       NeedLoadData(sub_keys_list, asset_key))
                    {
                        // ParseAssetInfo receives the bare name and looks up the full key in the
                        // map that RecordAssetKey has just filled, which is why recording must
                        // come before parsing.
                        AssetInfo cur_item = ParseAssetInfo(cur_server_json[asset_key], pkg_name, Regex.Split(asset_key, SPLIT)[0]);
                        // Debug assets are queued whatever their md5, so local edits are always
                        // picked up.
                        if (NeedUpdateAsset(cur_item) || IsDebugAsset(cur_item.m_asset_name))
                        {
                            UpdateAssetToLocal(cur_item);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Runs only when Const.IS_ASSETS_RELEASE is false. The debug record under PACKAGE_GEN_PATH has
    /// the same package-to-asset shape. If it is missing, an error is logged and the server data is
    /// left unchanged.
    /// </summary>
    static void CheckAndMergeDebugJson(ref JSONObject server_data)
    {
        if (!Const.IS_ASSETS_RELEASE)
        {
            string path = PACKAGE_GEN_PATH + ASSET_FILE_NAME;
            if (!File.Exists(path))
            {
                Debug.LogError("Const.IS_ASSETS_RELEASE is set true, need debug meta, check menu:AssetBundles>GenDebugAssetBundlesInfo and try again.");
                return;
            }
            JSONObject debug_file_meta = new JSONObject(CFileUtil.LoadFile(path));
            Merge2MetaJson(server_data, debug_file_meta);
        }
    }

    /// <summary>
    /// A two-level merge in which target values win. A key from the source is copied only where the
    /// target package lacks it, and missing packages are created. For example, target {base:{a:1}}
    /// with source {base:{a:2,b:3}} becomes {base:{a:1,b:3}}.
    /// </summary>
    static void Merge2MetaJson(JSONObject target_json, JSONObject source_json)
    {
        for (int i = 0, to_len = source_json.keys_count; i < to_len; i++)
        {
            string pkg_key = source_json.keys_at(i);
            JSONObject new_item = source_json[pkg_key];
            JSONObject old_item = new JSONObject(JSONObject.Type.OBJECT);

            if (target_json.HasField(pkg_key))
            {
                old_item = target_json[pkg_key];
            }

            for (int j = 0, from_len = new_item.keys_count; j < from_len; j++)
            {
                string key = new_item.keys_at(j);
                if (!old_item.HasField(key))
                {
                    old_item.SetField(key, new_item[key]);
                }
            }
            target_json.SetField(pkg_key, old_item);
        }
    }

    /// <summary>
    /// AssetNeedDownload puts items that can come from the bundle on the copy list. The rest are
    /// queued with need_check false, because the bundle check has already been made.
    /// </summary>
    static void UpdateAssetToLocal(AssetInfo asset_item)
    {
        if (AssetNeedDownload(asset_item))
        {
            if (asset_item.m_pkg_name == m_base_pkg_name)
            {
                m_need_reload_base = true;
            }
            TryDownLoadAsset(asset_item, asset_item.m_priority, false);
        }
    }

    /// <summary>
    /// A false result has a side effect: the item was put on the copy list and its size added to
    /// the total. Files with a matching bundled copy, and debug assets, take that path. Packages,
    /// and files without a matching copy, return true and are downloaded.
    /// </summary>
    static bool AssetNeedDownload(AssetInfo asset_item)
    {
       
        if (asset_item.m_asset_type == ASSET_TYPE.PKG) //pkg alwayse need download
        {
            return true;
        }

        string pkg_path_prefix = GetRawAssetPath(asset_item);
        if (string.IsNullOrEmpty(pkg_path_prefix))
        {
            return true;
        }
        AddCopyList(asset_item);
        return false;
    }

    static void AddCopyList(AssetInfo asset_item)
    {
        m_needful_assets_total_size += asset_item.m_size;
        m_wait_copy_list.Add(asset_item);
    }

    /// <summary>
    /// A prefix test over the list. An empty list gives false, and an empty string in the list
    /// matches every name.
    /// </summary>
    public static bool NeedLoadData(List<string> asset_key_list, string asset_name)
    {
        for (int i = 0; i < asset_key_list.Count; i++)
        {
            if (asset_name.StartsWith(asset_key_list[i]))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// m_pkg_asset_dict maps package, then bare asset name, to the full key with params.
    /// m_asset_name_dict maps the text before the first dot to a name, and HasAssetKey answers from
    /// it. Entries are only added, never replaced, so the first key seen for a name stays.
    /// </summary>
    static Dictionary<string, Dictionary<string, string>> m_pkg_asset_dict = new Dictionary<string, Dictionary<string, string>>();
    static Dictionary<string, string> m_asset_name_dict = new Dictionary<string, string>();

    /// <summary>
    /// For packages the full key and the name are identical. "ui.zip" therefore maps to itself in
    /// the package map, and "ui" maps to "ui.zip" in the name map.
    /// </summary>
    static void RecordPkgAsset(string pkg_name, string asset_key)
    {
        if (!m_pkg_asset_dict.ContainsKey(pkg_name))
        {
            m_pkg_asset_dict.Add(pkg_name, new Dictionary<string, string>());
        }

        string full_key = asset_key;
        if (!m_pkg_asset_dict[pkg_name].ContainsKey(full_key))
        {
            m_pkg_asset_dict[pkg_name].Add(full_key, asset_key);
        }

        string assets_prefix = asset_key.Split('.')[0];
        if (!m_asset_name_dict.ContainsKey(assets_prefix))
        {
            m_asset_name_dict.Add(assets_prefix, full_key);
        }
    }

    /// <summary>
    /// Returns true only when a bundled copy with a matching md5 exists and was written to disk.
    /// The folder is extended with the package name because bundled files sit under &lt;release
    /// path&gt;/&lt;pkg&gt;/.
    /// </summary>
    static bool HasLocalTakeOver(AssetInfo asset_item)
    {
        if (asset_item.m_asset_type == ASSET_TYPE.PKG)
        {
            return false;
        }

        string pkg_path_prefix = GetRawAssetPath(asset_item);
        if (string.IsNullOrEmpty(pkg_path_prefix))
        {
            return false;
        }
        pkg_path_prefix = pkg_path_prefix + asset_item.m_pkg_name + "/";

        return Raw2Local(asset_item, pkg_path_prefix);
    }

    private static bool Raw2Local(AssetInfo asset_item, string pkg_path)
    {
        string load_key = GetAssetKey(asset_item.m_pkg_name, asset_item.m_asset_name);
        if (!IsDebugAsset(asset_item.m_asset_name))
        {
            load_key = load_key.Replace('%', '@');
        }

        byte[] item_data = CFileUtil.LoadObject(pkg_path + load_key);
        if (SaveAssetToDisk(item_data, asset_item, false))
        {
            lock (m_lock_downloaded_info_list)
            {
                DownloadedAssetInfo copy_item = new DownloadedAssetInfo();
                copy_item.m_asset_info = asset_item;
                copy_item.m_is_local = true;
                m_downloaded_info_list.Add(copy_item);
            }
            ProcessAssetsFileInfoUpdate();

            UnityEngine.Debug.LogError(string.Format("[Raw To Local]{0},{1},{2}",
                                                      asset_item.m_pkg_name,
                                                      asset_item.m_asset_name,
                                                      asset_item.m_md5));
            return true;
        }
        else
        {
            UnityEngine.Debug.LogError(string.Format("[Raw To Local] Fail:{0}", load_key));
            return false;
        }
    }

    /// <summary>
    /// Also true when nothing was queued, since 0 &gt;= 0.
    /// </summary>
    public static bool IsFinishedBaseUpdate()
    {
        return m_needful_assets_loaded_size >= m_needful_assets_total_size;
    }

    /// <summary>
    /// Adds the bytes that AssetDownloadManager reports as in flight to the finished count, so
    /// progress moves before a file completes.
    /// </summary>
    public static void GetUpdateProgress(ref int cur_size, ref int total_size)
    {
        cur_size = m_needful_assets_loaded_size + AssetDownloadManager.GetDownloadingSize();
        total_size = m_needful_assets_total_size;
    }

    /// <summary>
    /// An empty result means there is no usable bundled copy: the asset is absent from the bundled
    /// record, or its md5 differs from the server's. Debug assets always resolve to
    /// PACKAGE_GEN_PATH.
    /// </summary>
    static string GetRawAssetPath(AssetInfo asset_item)
    {
        string result = string.Empty;
        if (IsDebugAsset(asset_item.m_asset_name))
        {
            result = PACKAGE_GEN_PATH;
        }
        else
        {
            JSONObject raw_asset_info = GetAssetJson(m_raw_file_data, asset_item.m_pkg_name, asset_item.m_asset_name);
            if (raw_asset_info != null)
            {
                AssetInfo raw_file_item = ParseAssetInfo(raw_asset_info, asset_item.m_pkg_name, asset_item.m_asset_name);
                if (raw_file_item.m_md5 == asset_item.m_md5)
                {
                    result = ASSETS_RELEASE_PATH;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Writes one downloaded or bundled item. Except for debug assets, the byte count must equal
    /// m_size exactly, and the md5 must match too when md5_check is set. Packages are unpacked in
    /// memory; every stale entry is saved recursively with the same check and queued as local info.
    /// Plain files are decompressed according to their params, kept inside the save path and
    /// written with verification. Any exception is logged and gives false.
    /// </summary>
    public static bool SaveAssetToDisk(byte[] bytes, AssetInfo server_item, bool md5_check)
    {
        try
        {
            if (bytes == null)
            {
                return false;
            }
            string load_key = GetAssetFullName(server_item);
            if (!IsDebugAsset(server_item.m_asset_name))
            {
                if (bytes.Length != server_item.m_size || (md5_check && LYUtil.GetMd5(bytes) != server_item.m_md5))
                {
                    string error_str = "[Download]asset length error:" + load_key +
                                            ", need:" + server_item.m_size + ", real:" + bytes.Length +
                                            ", md5 need:" + server_item.m_md5 + ", md5 download:" + LYUtil.GetMd5(bytes);
                    Debug.LogError(error_str);
                    UDPSender.sendMessageOnlyDeviceid(error_str);
                    return false;
                }
            }

            if (server_item.m_asset_type == ASSET_TYPE.PKG)
            {
                Dictionary<string, byte[]> file_infolist_obj = new Dictionary<string, byte[]>();

                if (CFileUtil.UnCompressBytesList(bytes, ref file_infolist_obj))
                {
                    // Package zips carry their listing at "<pkg>/op_<pkg>.json", for example
                    // "ui/op_ui.json" for package "ui". If that entry is missing, the dictionary
                    // lookup throws and the outer catch returns false.
                    string op_file_list_path = server_item.m_pkg_name + "/op_" + server_item.m_pkg_name + ".json";
                    JSONObject file_list_data = new JSONObject(file_infolist_obj[op_file_list_path], false);
                    JSONObject file_list_json = file_list_data["file_list"];

                    if (file_list_json != null && file_list_json.type == JSONObject.Type.OBJECT)
                    {

                        SaveServerFileList(file_list_data, server_item.m_pkg_name);
                        List<DownloadedAssetInfo> downloaded_list = new List<DownloadedAssetInfo>();

                        foreach (KeyValuePair<string, byte[]> item in file_infolist_obj)
                        {
                            if (item.Key != op_file_list_path)
                            {
                                // Zip entry names are "<pkg>/<full key>". Stripping the package
                                // and its slash gives the key used in file_list, so
                                // "ui/a.png---.zip" becomes "a.png---.zip".
                                string asset_name = item.Key.Substring(server_item.m_pkg_name.Length + 1);
                                AssetInfo asset_info = GetAssetInfoByFullName(file_list_json[asset_name], server_item.m_pkg_name, asset_name);
                                if (NeedUpdateAsset(asset_info))
                                {
                                    // One failed entry returns false for the whole package.
                                    // Entries already written stay on disk, but their info is not
                                    // queued, because AddDownloadedInfoList runs only after the
                                    // loop.
                                    if (!SaveAssetToDisk(item.Value, asset_info, md5_check))
                                    {
                                        return false;
                                    }
                                    DownloadedAssetInfo info = new DownloadedAssetInfo();
                                    info.m_asset_info = asset_info;
                                    info.m_is_local = true;
                                    downloaded_list.Add(info);
                                }
                            }
                        }
                        AddDownloadedInfoList(downloaded_list);
                    }
                }
                return true;
            }
            else
            {
                // A plain file is written only when its resolved path lies inside the save folder.
                // Otherwise the attempt is logged and the save fails.
                if (!IsUnderAssetPath(load_key))
                {
                    string error_str = "[Download]asset path out of asset folder:" + load_key;
                    Debuger.LogError(error_str);
                    UDPSender.sendMessageOnlyDeviceid(error_str);
                    return false;
                }

                byte[] save_buf = bytes;
                int save_buf_len = bytes.Length;
                // Items are tested for the zip and compress features. A ".zip" item is
                // unpacked whole. A ".compress" item is unpacked into a shared 3,072,000-byte
                // buffer (1024 * 1000 * 3), and only unip_len bytes of it are written.
                bool has_header = HasFeature(server_item, FEATURE_ZIP);
                bool has_compress = HasFeature(server_item, FEATURE_COMPRESS);
                bool save_result = false;

                if (has_header)
                {
                    if (CFileUtil.UnCompressBytes(bytes, ref save_buf))
                    {
                        save_buf_len = save_buf.Length;
                    }
                    else
                    {
                        string error_str = "[Download]uncompress dynamic zip error:" + load_key;
                        Debuger.LogError(error_str);
                        UDPSender.sendMessageOnlyDeviceid(error_str);
                        return false;
                    }
                }
                else if (has_compress)
                {
                    int buf_len = 1024 * 1000 * 3;
                    if (m_uncompress_buff == null)
                    {
                        m_uncompress_buff = new byte[buf_len];
                    }
                    int unip_len = ExternalLib.UnzipContent(bytes, bytes.Length, m_uncompress_buff, buf_len, false);
                    // A negative return from UnzipContent means failure, and the code is logged.
                    // On success save_buf points at the shared buffer, and only its first unip_len
                    // bytes are written.
                    if (unip_len < 0)
                    {
                        string error_str = string.Format("[Download]uncompress dynamic file error, ret code:{0}, {1}", unip_len, load_key);
                        Debuger.LogError(error_str);
                        UDPSender.sendMessageOnlyDeviceid(error_str);
                        return false;
                    }
                    save_buf = m_uncompress_buff;
                    save_buf_len = unip_len;
                }
                save_result = SaveFile(save_buf, save_buf_len, load_key);
                return save_result;
            }
        }
        catch (Exception ex)
        {
            Debuger.LogError("[Download]save to disk exception:" + ex.Message);
            BuglyReportManager.AddException(ex);
            return false;
        }
    }

    /// <summary>
    /// Both paths go through Path.GetFullPath, so segments such as ".." are resolved before the
    /// prefix test. The trailing separator stops a sibling folder from matching: a base of
    /// ".../Android/" rejects ".../AndroidX/a". An empty save path falls back to the current
    /// directory.
    /// </summary>
    private static bool IsUnderAssetPath(string full_name)
    {
        string asset_path = GetAssetPath();
        string base_path = Path.GetFullPath(string.IsNullOrEmpty(asset_path) ? "." : asset_path);
        string separator = Path.DirectorySeparatorChar.ToString();
        if (!base_path.EndsWith(separator))
        {
            base_path += separator;
        }
        return Path.GetFullPath(full_name).StartsWith(base_path, StringComparison.Ordinal);
    }

    /// <summary>
    /// After CFileUtil.SaveObject reports success, the file is checked on disk: it must exist, be
    /// exactly save_buf_len bytes long and match byte for byte. Any mismatch deletes the written
    /// file and returns false, so the caller treats the save as failed.
    /// </summary>
    private static bool SaveFile(byte[] save_buf, int save_buf_len, string asset_full_name)
    {
        bool result = true;

        try
        {
            result = CFileUtil.SaveObject(save_buf, save_buf_len, asset_full_name);
            if (result)
            {
                FileInfo fi = new FileInfo(asset_full_name);
                if (!fi.Exists)
                {
                    string error_str = "[Download]save dynamic file fail, expect len:" + save_buf_len + "," + asset_full_name;
                    Debuger.LogError(error_str);
                    UDPSender.sendMessageOnlyDeviceid(error_str);
                    result = false;
                }
                else if (save_buf_len != fi.Length)
                {
                    string error_str = "[Download]save dynamic file fail, expect len:" + save_buf_len + fi.Length + "," + asset_full_name;
                    Debuger.LogError(error_str);
                    UDPSender.sendMessageOnlyDeviceid(error_str);
                    result = false;
                }
                else if (!IsFileByteMatch(fi, save_buf, save_buf_len))
                {
                    string error_str = "[Download]save dynamic file fail, expect byte," + save_buf_len + "," + asset_full_name;
                    Debuger.LogError(error_str);
                    UDPSender.sendMessageOnlyDeviceid(error_str);
                    result = false;
                }
                if (!result)
                {
                    if (File.Exists(asset_full_name))
                    {
                        File.Delete(asset_full_name);
                    }
                    if (File.Exists(asset_full_name))
                    {
                        File.Delete(asset_full_name);
                    }
                    return false;
                }
            }
            else
            {
                return false;
            }
        }
        catch (Exception ex)
        {
            Debuger.LogError("[Download]save to disk exception:" + ex.Message);
            BuglyReportManager.AddException(ex);
            return false;
        }
        return true;
    }


    /// <summary>
    /// Allocated on first use and reused by every ".compress" save.
    /// </summary>
    static byte[] m_uncompress_buff = null;
    /// <summary>
    /// The first two URLs serve single files and the pkg pair serves package zips; each backup is
    /// used after repeated retries. m_pkg_version is what UpdatePkgVersion stores, and
    /// m_base_version goes into package download names.
    /// </summary>
    static string m_load_url = string.Empty;
    static string m_load_bak_url = string.Empty;
    static string m_load_pkg_url = string.Empty;
    static string m_load_pkg_bak_url = string.Empty;
    static string m_pkg_version = string.Empty;
    static string m_base_version = string.Empty;
    /// <summary>
    /// Stages one package's file list under the lock. The url fields are overwritten, and the
    /// package's entry inside "pkg" is replaced whole. Several packages can accumulate here before
    /// UpdateSeverFileData merges them.
    /// </summary>
    static void SaveServerFileList(JSONObject file_list_data, string pkg_name)
    {

        JSONObject json = file_list_data["file_list"];
        m_load_url = file_list_data["url"].str;
        m_load_bak_url = file_list_data["url_bak"].str;

        lock (m_lock_temp_server_data)
        {
            if (m_temp_server_file_data == null || m_temp_server_file_data.type != JSONObject.Type.OBJECT)
            {
                m_temp_server_file_data = new JSONObject(JSONObject.Type.OBJECT);
            }

            m_temp_server_file_data.SetField("url", new JSONObject(m_load_url));
            m_temp_server_file_data.SetField("url_bak", new JSONObject(m_load_bak_url));

            JSONObject pkg_json = m_temp_server_file_data["pkg"];
            if (pkg_json == null || pkg_json.type != JSONObject.Type.OBJECT)
            {
                pkg_json = new JSONObject(JSONObject.Type.OBJECT);
            }
            pkg_json.SetField(pkg_name, json);
            m_temp_server_file_data.SetField("pkg", pkg_json);
        }
    }

    /// <summary>
    /// A two-level lookup: first the package, then the full key resolved from the bare name through
    /// GetAssetKey. Returns null when the record or the package entry is missing or of NULL type.
    /// </summary>
    static JSONObject GetAssetJson(JSONObject assets_json, string pkg_name, string asset_name)
    {
        if (assets_json != null && assets_json.type != JSONObject.Type.NULL)
        {
            JSONObject pkg_json = assets_json[pkg_name];
            if (pkg_json != null && pkg_json.type != JSONObject.Type.NULL)
            {
                string load_key = GetAssetKey(pkg_name, asset_name);
                return pkg_json[load_key];
            }
        }
        return null;
    }

    /// <summary>
    /// Always false in asset-release builds, whatever DebugDynamicAsset says.
    /// </summary>
    static bool IsDebugAsset(string asset_name)
    {
        return !Const.IS_ASSETS_RELEASE && DebugDynamicAsset.IsDebugAsset(asset_name);
    }


    /// <summary>
    /// Matches the lowercased name against the text recorded before the first dot. For example,
    /// "Logo" is looked up as "logo", which a recorded key "logo.png---.force" supplies.
    /// </summary>
    public static bool HasAssetKey(string asset_name)
    {
        if (m_asset_name_dict.ContainsKey(asset_name.ToLower()))
        {
            return true;
        }
        return false;
    }
   
    /// <summary>
    /// Returns false only when the local package record holds this package with an op_md5 equal to
    /// the server's. A missing record, package or field means the package needs an update.
    /// </summary>
    public static bool NeedUpdatePkgAsset(JSONObject server_asset, string pkg_name)
    {
        JSONObject pkg_json = m_local_pkg_data["pkg"];
        if (pkg_json != null && pkg_json.type != JSONObject.Type.NULL)
        {
            JSONObject pkg_item = pkg_json[pkg_name];
            if (pkg_item != null && pkg_item.type != JSONObject.Type.NULL)
            {
                JSONObject op_md5 = pkg_item["op_md5"];
                if (op_md5 != null && op_md5.str == server_asset["op_md5"].str)
                {
                    return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// A missing or zero-length file always needs an update. Otherwise the md5 in the local file
    /// record must equal the server md5. The disk check comes first because the record alone could
    /// list a file that has since been deleted. GetAssetFullName also creates the package folder if
    /// needed.
    /// </summary>
    static bool NeedUpdateAsset(AssetInfo server_asset)
    {
        bool is_file_exist = false;
        string load_key = null;
        if (!is_file_exist)
        {
            load_key = GetAssetFullName(server_asset);
            FileInfo file_info = new FileInfo(load_key);
            if (file_info.Exists && file_info.Length > 0)
            {
                is_file_exist = true;
            }
        }

        if (!is_file_exist)
        {
            return true;
        }

        JSONObject local_asset = GetAssetJson(m_local_file_data, server_asset.m_pkg_name, server_asset.m_asset_name);

        if (local_asset != null && local_asset.type != JSONObject.Type.NULL)
        {
            //check from local
            if (local_asset["md5"].str == server_asset.m_md5)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Resolves the bare name through the server list, then applies the disk and md5 comparison
    /// above.
    /// </summary>
    static bool NeedUpdateAsset(string pkg_name, string asset_name)
    {
        AssetInfo ai = GetAssetInfo(pkg_name, asset_name);

        return NeedUpdateAsset(ai);
    }

    //Is Asset Download
    public static bool IsAssetDownloaded(string pkg_name, string asset_name, bool start_download = false, int priority = 10)
    {
        bool is_asset_loaded = false;
        asset_name = asset_name.ToLower();

        AssetInfo asset_info = GetAssetInfo(pkg_name, asset_name);
        if (asset_info == null)
        {
            return is_asset_loaded;
        }

        is_asset_loaded = File.Exists(GetAssetFullName(pkg_name, asset_name))
                            && !NeedUpdateAsset(asset_info);

        if (!is_asset_loaded)
        {
            if (start_download)
            {
                TryDownLoadAsset(asset_info, priority);
            }
        }

        return is_asset_loaded;
    }

    /// <summary>
    /// Slashes become '%' before the lookup, so "UI/A.png" is looked up as "ui%a.png". The local
    /// file is deleted first, and the bundle check is skipped when the asset is queued.
    /// </summary>
    public static void AssetReDownload(string pkg_name, string asset_name)
    {
        asset_name = asset_name.Replace("/", "%").ToLower();

        AssetInfo asset_info = GetAssetInfo(pkg_name, asset_name);
        if (asset_info == null)
        {
            return;
        }

        string load_key = GetAssetFullName(pkg_name, asset_name);
        if (File.Exists(load_key))
        {
            File.Delete(load_key);
        }
        TryDownLoadAsset(asset_info, asset_info.m_priority, false);
    }

    /// <summary>
    /// Lists packages that have local file records, with "base" placed first. It then drops any
    /// package whose forced items are not all current on disk. If Init has not created the file
    /// record, it is read and validated here.
    /// </summary>
    public static List<string> GetAllPackageName()
    {
        List<string> res = new List<string>();

        if (m_local_file_data == null)
        {
            ReadLocalAssetsInfo(ref m_local_file_data, GetAssetFileName());
            ValidityCheckAndSetRight(ref m_local_file_data);
        }
        if (m_local_server_file_data == null || m_local_server_file_data["pkg"] == null)
        {
            return res;
        }

        //first, get all pkg installed.
        BetterList<string> pkg_list = m_local_file_data.keys;
        for (int i = 0, list_count = m_local_file_data.keys_count; i < list_count; i++)
        {
            string pkg_name = pkg_list[i];
            if (pkg_name == "base")
            {
                res.Insert(0, pkg_name);
            }
            else
            {
                res.Add(pkg_name);
            }
        }

        //then, check each file if still mine and remove pkgs already out of date.
        JSONObject server_file_list_pkg = m_local_server_file_data["pkg"];
        BetterList<string> server_pkg_list = server_file_list_pkg.keys;
        for (int i = 0, list_count = server_file_list_pkg.keys_count; i < list_count; i++)
        {
            string pkg_name = server_pkg_list[i];
            if (!res.Contains(pkg_name))
            {
                continue;
            }
            JSONObject file_list = server_file_list_pkg[pkg_name];
            BetterList<string> file_list_key = file_list.keys;
            for (int j = 0, list_count2 = file_list.list_count; j < list_count2; j++)
            {
                string file_full_key = file_list_key[j];
                AssetInfo server_item = ParseAssetInfo(file_list[file_full_key], pkg_name, Regex.Split(file_full_key, SPLIT)[0]);
                if (!HasFeature(server_item, FEATURE_FORCE))
                {
                    continue;
                }

                if (NeedUpdateAsset(server_item))
                {
                    UnityEngine.Debug.LogError(server_item.m_pkg_name + "is NOT an integrity pkg" +
                                                ", please download item first:" + server_item.m_asset_name +
                                                ", param:" + server_item.m_param);
                    res.Remove(pkg_name);
                    break;
                }
            }
        }


        // This works because "base" is always inserted at index 0. If it is missing, or was
        // removed for a stale forced item, every package is dropped.
        if (res.Count > 0 && res[0] != "base")
        {
            UnityEngine.Debug.LogError("No base package!");
            res.Clear();
        }

        return res;
    }

    /// <summary>
    /// With an extension, the text after the first dot picks the type, and an unknown extension
    /// gives NONE. Without one, .lua, .png, .txt and .assetbundle are tried in that order; the
    /// first that is downloaded wins, and asset_name is rewritten to include it. Each candidate
    /// known to the server but not on disk is queued at priority 10, so a lookup can start
    /// downloads.
    /// </summary>
    public static AssetType GetAssetType(ref string full_name, string pkg_name, ref string asset_name)
    {
        asset_name = asset_name.ToLower();
        if (string.IsNullOrEmpty(pkg_name) || string.IsNullOrEmpty(asset_name))
        {
            full_name = string.Empty;
            return AssetType.NONE;
        }

        string[] split = asset_name.Split('.');

        //has ext
        if (split.Length > 1)
        {
            AssetType type = AssetType.NONE;
            full_name = GetAssetFullName(pkg_name, asset_name);
            if (!AssetUpdateManager.IsAssetDownloaded(pkg_name, asset_name, true)) //load in lua
            {
                full_name = string.Empty;
                return AssetType.NONE;
            }

            // Only the segment after the first dot counts. "icon.png" gives ".png" and TEXTURE,
            // while "a.b.png" gives ".b" and NONE.
            string ext_name = "." + split[1];

            switch (ext_name)
            {
                case AssetUpdateManager.FEATURE_LUA:
                case AssetUpdateManager.FEATURE_TEXT:
                    type = AssetType.TEXT;
                    break;
                case AssetUpdateManager.FEATURE_PNG:
                    type = AssetType.TEXTURE;
                    break;
                case AssetUpdateManager.FEATURE_ASSETBUNDLE:
                    type = AssetType.ASSETBUNDLE;
                    break;
                case AssetUpdateManager.FEATURE_BYTES:
                    type = AssetType.BYTES;
                    break;
            }
            return type;
        }


        string load_key = string.Empty;
        load_key = asset_name + AssetUpdateManager.FEATURE_LUA;
        full_name = GetAssetFullName(pkg_name, load_key);
        if (AssetUpdateManager.IsAssetDownloaded(pkg_name, load_key, true))
        {
            asset_name = load_key;
            return AssetType.TEXT;
        }

        load_key = asset_name + AssetUpdateManager.FEATURE_PNG;
        full_name = GetAssetFullName(pkg_name, load_key);
        if (AssetUpdateManager.IsAssetDownloaded(pkg_name, load_key, true))//load in lua
        {
            asset_name = load_key;
            return AssetType.TEXTURE;
        }

        load_key = asset_name + AssetUpdateManager.FEATURE_TEXT;
        full_name = GetAssetFullName(pkg_name, load_key);
        if (AssetUpdateManager.IsAssetDownloaded(pkg_name, load_key, true))//load in lua
        {
            asset_name = load_key;
            return AssetType.TEXT;
        }

        load_key = asset_name + AssetUpdateManager.FEATURE_ASSETBUNDLE;
        full_name = GetAssetFullName(pkg_name, load_key);
        if (AssetUpdateManager.IsAssetDownloaded(pkg_name, load_key, true))//load in lua
        {
            asset_name = load_key;
            return AssetType.ASSETBUNDLE;
        }
        full_name = string.Empty;

        return AssetType.NONE;
    }

    /// <summary>
    /// Lowercases the name and searches the server list's "pkg" tree. Returns null when the asset
    /// is not listed.
    /// </summary>
    public static AssetInfo GetAssetInfo(string pkg_name, string asset_name)
    {
        asset_name = asset_name.ToLower();
        JSONObject asset_info_json = GetAssetJson(m_local_server_file_data["pkg"], pkg_name, asset_name);
        if (asset_info_json == null)
        {
            return null;
        }
        return ParseAssetInfo(asset_info_json, pkg_name, asset_name);
    }

    /// <summary>
    /// Stores the full key under its bare name: "a.png---.force" is filed under "a.png" in the
    /// package map, and "a" maps to "a.png" in the name map. Existing entries are kept, so
    /// duplicates are ignored.
    /// </summary>
    static void RecordAssetKey(string pkg_name, string asset_key)
    {
        if (!m_pkg_asset_dict.ContainsKey(pkg_name))
        {
            m_pkg_asset_dict.Add(pkg_name, new Dictionary<string, string>());
        }

        string key_prefix = Regex.Split(asset_key, SPLIT)[0];
        if (!m_pkg_asset_dict[pkg_name].ContainsKey(key_prefix))
        {
            m_pkg_asset_dict[pkg_name].Add(key_prefix, asset_key);
        }

        string assets_prefix = asset_key.Split('.')[0];
        if (!m_asset_name_dict.ContainsKey(assets_prefix))
        {
            m_asset_name_dict.Add(assets_prefix, key_prefix);
        }
    }

    /// <summary>
    /// Returns an empty string when the package or name was never recorded.
    /// </summary>
    static string GetAssetKey(string pkg_name, string asset_name)
    {
        if (!m_pkg_asset_dict.ContainsKey(pkg_name) || !m_pkg_asset_dict[pkg_name].ContainsKey(asset_name))
        {
            return string.Empty;
        }

        return m_pkg_asset_dict[pkg_name][asset_name];
    }

    /// <summary>
    /// Package entries always get priority 1 and type PKG. With null or NULL-typed json, the
    /// AssetInfo keeps its default field values.
    /// </summary>
    static AssetInfo ParseAssetPkgInfo(JSONObject asset_item_json, string pkg_name, string asset_name)
    {
        AssetInfo ai = new AssetInfo();
        if (asset_item_json != null && asset_item_json.type != JSONObject.Type.NULL)
        {
            ai.m_pkg_name = pkg_name;
            ai.m_asset_name = asset_name;
            ai.m_md5 = asset_item_json["md5"].str;
            ai.m_size = (int)asset_item_json["size"].n;
            ai.m_priority = 1;
            ai.m_asset_type = ASSET_TYPE.PKG;
        }
        return ai;
    }

    /// <summary>
    /// The name and params come from the recorded key and are set only when that key contains
    /// SPLIT. For example, a recorded "a.png---.force.zip" gives name "a.png", params ".force.zip"
    /// and priority 1.
    /// </summary>
    static AssetInfo ParseAssetInfo(JSONObject asset_item_json, string pkg_name, string asset_name)
    {
        AssetInfo ai = new AssetInfo();
        if (asset_item_json != null && asset_item_json.type != JSONObject.Type.NULL)
        {
            ai.m_pkg_name = pkg_name;
            string asset_key = GetAssetKey(pkg_name, asset_name);
            if (asset_key.Contains(SPLIT))
            {
                string[] split = Regex.Split(asset_key, SPLIT);
                ai.m_asset_name = split[0];
                ai.m_param = split[1];
            }
            ai.m_md5 = asset_item_json["md5"].str;
            ai.m_size = (int)asset_item_json["size"].n;
            ai.m_timestamp = asset_item_json["ts"].l;
            ai.m_priority = GetAssetInfoPriority(ai);
            ai.m_asset_type = ASSET_TYPE.FILE;
        }
        return ai;
    }

    /// <summary>
    /// Same as ParseAssetInfo, but it splits the given key directly instead of looking it up. This
    /// serves package entries whose keys are not yet in the maps.
    /// </summary>
    static AssetInfo GetAssetInfoByFullName(JSONObject asset_item_json, string pkg_name, string full_name)
    {
        AssetInfo ai = new AssetInfo();
        if (asset_item_json != null && asset_item_json.type != JSONObject.Type.NULL)
        {
            ai.m_pkg_name = pkg_name;
            string asset_key = full_name;
            if (asset_key.Contains(SPLIT))
            {
                string[] split = Regex.Split(asset_key, SPLIT);
                ai.m_asset_name = split[0];
                ai.m_param = split[1];
            }
            ai.m_md5 = asset_item_json["md5"].str;
            ai.m_size = (int)asset_item_json["size"].n;
            ai.m_timestamp = asset_item_json["ts"].l;
            ai.m_priority = GetAssetInfoPriority(ai);
            ai.m_asset_type = ASSET_TYPE.FILE;
        }
        return ai;
    }  

    /// <summary>
    /// After more than four retries the backup base URL is used. Packages are fetched from
    /// &lt;base&gt;/&lt;pkg&gt;/&lt;name&gt;, and files from &lt;base&gt;/&lt;pkg&gt;/&lt;full
    /// key&gt;.&lt;ts&gt;. For example, key "a.png---.force" with ts 123 in package "ui" gives
    /// &lt;base&gt;/ui/a.png---.force.123.
    /// </summary>
    public static string GetRealUrl(AssetInfo ai)
    {
        string url = string.Empty;

        //based on retry times
        if (ai.m_retry_times > 4)
        {
            if (ai.m_asset_type == ASSET_TYPE.PKG)
            {
                url = string.Format("{0}/{1}/{2}", m_load_pkg_bak_url, ai.m_pkg_name, ai.m_asset_name);
            }
            else
            {
                url = string.Format("{0}/{1}/{2}.{3}", m_load_bak_url, ai.m_pkg_name,
                                    GetAssetKey(ai.m_pkg_name, ai.m_asset_name), ai.m_timestamp);
            }

        }
        else
        {
            if (ai.m_asset_type == ASSET_TYPE.PKG)
            {
                url = string.Format("{0}/{1}/{2}", m_load_pkg_url, ai.m_pkg_name, ai.m_asset_name);
            }
            else
            {
                url = string.Format("{0}/{1}/{2}.{3}", m_load_url, ai.m_pkg_name,
                                    GetAssetKey(ai.m_pkg_name, ai.m_asset_name), ai.m_timestamp);
            }
        }

        Debuger.Log("download url = " + url);
        url = Uri.EscapeUriString(url);
        return url;
    }

    /// <summary>
    /// Forced assets get priority 1 and all others get 0.
    /// </summary>
    private static int GetAssetInfoPriority(AssetInfo x)
    {
        if (HasFeature(x, FEATURE_FORCE))
        {
            return 1;
        }
        return 0;
    }

    /// <summary>
    /// A substring test on the params, so a feature anywhere in them counts.
    /// </summary>
    static bool HasFeature(AssetInfo asset_info, string feature)
    {
        return asset_info.m_param.Contains(feature);
    }

    static bool HasFeature(string asset_name, string feature)
    {
        return asset_name.Contains(feature);
    }

    static string GetAssetFullName(AssetInfo asset)
    {
        return GetAssetFullName(asset.m_pkg_name, asset.m_asset_name);
    }

    /// <summary>
    /// Creates the package folder as a side effect, so even a plain lookup makes directories. The
    /// asset name is lowercased but the package name is not.
    /// </summary>
    public static string GetAssetFullName(string pkg_name, string asset_name)
    {
        string pkg_path = GetAssetPath() + "/" + pkg_name + "/";
        if (!Directory.Exists(pkg_path))
        {
            CFileUtil.CreateDirectory(pkg_path);
        }
        return pkg_path + asset_name.ToLower();
    }

    /// <summary>
    /// Null input is ignored. With need_check, an asset that can be copied from the bundle is
    /// copied and nothing is queued.
    /// </summary>
    public static void TryDownLoadAsset(AssetInfo asset_info, int priority = 0, bool need_check = true)
    {
        if (asset_info == null)
        {
            return;
        }

        if (need_check)
        {
            if (HasLocalTakeOver(asset_info))
            {
                return;
            }
        }

        // Dedupes by package and asset name. An entry already queued at the same or higher
        // priority wins. A lower one is removed and re-added with the new priority, its size
        // counted once in the total.
        bool need_add = true;
        for (int i = 0; i < m_wait_download_list.Count; i++)
        {
            AssetInfo ah = m_wait_download_list[i];
            if (ah.m_pkg_name == asset_info.m_pkg_name &&
                ah.m_asset_name == asset_info.m_asset_name)
            {
                if (ah.m_priority >= priority)
                {
                    need_add = false;
                }
                else
                {
                    m_wait_download_list.RemoveAt(i);
                    m_needful_assets_total_size -= ah.m_size;
                }
                break;
            }
        }

        if (need_add)
        {
            asset_info.m_priority = priority;
            m_needful_assets_total_size += asset_info.m_size;
            m_wait_download_list.Add(asset_info);
            // Each new or re-prioritized item is handed to AssetDownloadManager. A replaced
            // lower-priority entry is removed only from the local list.
            AssetDownloadManager.AddWaitList(asset_info);
        }
    }

    static public bool m_disk_full = false;
    static private bool m_stop_download = false;

    /// <summary>
    /// Only appends under the lock. All processing waits for HandleDownloadList, so the caller
    /// touches no other state.
    /// </summary>
    public static void DownloadedCallback(List<DownloadAssetInfo> asset_info_list)
    {
        lock (m_lock_downloaded_list)
        {
            m_handle_download_list.AddRange(asset_info_list);
        }
    }

    /// <summary>
    /// Takes the handed-over list out under the lock and works on the copy without holding it. Each
    /// result removes the first wait entry with the same package and name. Successes go to
    /// AssetUpdateClient, and failures go to the redownload queue, which
    /// ProcessAssetsWaitReDownload feeds back to the downloader.
    /// </summary>
    public static void HandleDownloadList()
    {
        List<DownloadAssetInfo> local_buf = new List<DownloadAssetInfo>();
        lock (m_lock_downloaded_list)
        {
            local_buf.AddRange(m_handle_download_list);
            m_handle_download_list.Clear();
        }
        if (local_buf.Count > 0)
        {
            List<DownloadAssetInfo> success_list = new List<DownloadAssetInfo>();
            List<AssetInfo> failed_list = new List<AssetInfo>();
            for (int i = 0; i < local_buf.Count; i++)
            {
                DownloadAssetInfo item = local_buf[i];
                for (int j = 0; j < m_wait_download_list.Count; j++)
                {
                    AssetInfo sah = m_wait_download_list[j];
                    if (sah.m_pkg_name == item.m_asset_info.m_pkg_name &&
                        sah.m_asset_name == item.m_asset_info.m_asset_name)
                    {
                        m_wait_download_list.RemoveAt(j);
                        break;
                    }
                }

                // Only DOWN_SUCESS counts as success here. Any other status sends the
                // asset to the redownload queue.
                if (item.m_down_load_status == (int)DownloadAssetInfo.DOWNLOAD_STATUS.DOWN_SUCESS)
                {
                    success_list.Add(item);
                }
                else
                {
                    failed_list.Add(item.m_asset_info);
                }
            }
            if (success_list.Count > 0)
            {
                AssetUpdateClient.AddDownloadedList(success_list);
            }
            if (failed_list.Count > 0)
            {
                AddReDownLoadedList(failed_list);
            }
        }
    }


    //Save assetinfo
    static List<DownloadedAssetInfo> m_downloaded_info_list = new List<DownloadedAssetInfo>();
    static private object m_lock_downloaded_info_list = new object();

    /// <summary>
    /// Drains the saved-item info under the lock and updates the records, then writes only the
    /// record files that changed. Only items not marked local count toward loaded bytes, and only
    /// when every write succeeded; if a write fails, those items are queued for redownload instead.
    /// Local items, from the bundle or a package, are not retried here.
    /// </summary>
    public static void ProcessAssetsFileInfoUpdate()
    {
        List<DownloadedAssetInfo> local_info_list = new List<DownloadedAssetInfo>();

        lock (m_lock_downloaded_info_list)
        {
            local_info_list.AddRange(m_downloaded_info_list);
            m_downloaded_info_list.Clear();
        }

        if (local_info_list.Count > 0)
        {
            List<AssetInfo> re_download_list = new List<AssetInfo>();

            int file_total_size = 0;
            bool pkg_update = false;
            bool file_update = false;

            // This must run first, so that keys for newly unpacked package contents are recorded
            // and their server entries exist before UpdateAssetInfo copies them.
            UpdateSeverFileData();

            for (int i = 0; i < local_info_list.Count; i++)
            {
                DownloadedAssetInfo item = local_info_list[i];
                UpdateAssetInfo(item.m_asset_info);

                if (!item.m_is_local)
                {
                    re_download_list.Add(item.m_asset_info);
                    file_total_size += item.m_asset_info.m_size;
                }

                if (item.m_asset_info.m_asset_type == ASSET_TYPE.PKG)
                {
                    pkg_update = true;
                }
                else
                {
                    file_update = true;
                }
            }

            if (SaveLocalAssetsInfo(file_update, pkg_update))
            {
                m_needful_assets_loaded_size += file_total_size;
            }
            else
            {
                if (re_download_list.Count > 0)
                {
                    lock (m_lock_wait_redownload_list)
                    {
                        m_wait_redownload_list.AddRange(re_download_list);
                    }
                }
            }

        }

    }

    /// <summary>
    /// For a package, the current server metadata entry is copied into the package record. For a
    /// file, its server-list entry is copied into the local file record under the full key, and the
    /// package object is created when missing.
    /// </summary>
    private static void UpdateAssetInfo(AssetInfo assetinfo)
    {
        if (assetinfo.m_asset_type == ASSET_TYPE.PKG)
        {
            JSONObject metadata = SvrMetaManager.GetMetaData();
            JSONObject meta_pkg_data = metadata["pkg"][assetinfo.m_pkg_name];

            if (meta_pkg_data != null && meta_pkg_data.type == JSONObject.Type.OBJECT)
            {
                JSONObject tmp_pkg_json = m_local_pkg_data["pkg"];
                if (tmp_pkg_json == null || tmp_pkg_json.type != JSONObject.Type.OBJECT)

                    tmp_pkg_json = new JSONObject(JSONObject.Type.OBJECT);

                tmp_pkg_json.SetField(assetinfo.m_pkg_name, meta_pkg_data);

                m_local_pkg_data.SetField("pkg", tmp_pkg_json);
            }
        }
        else
        {
            JSONObject server_json = m_local_server_file_data["pkg"];
            JSONObject asset_info_json = GetAssetJson(server_json, assetinfo.m_pkg_name, assetinfo.m_asset_name);

            JSONObject pkg_json = m_local_file_data[assetinfo.m_pkg_name];
            string asset_key = GetAssetKey(assetinfo.m_pkg_name, assetinfo.m_asset_name);
            if (pkg_json == null)
            {
                pkg_json = new JSONObject(JSONObject.Type.OBJECT);
            }

            pkg_json.SetField(asset_key, asset_info_json);
            m_local_file_data.SetField(assetinfo.m_pkg_name, pkg_json);
        }
    }


    /// <summary>
    /// Takes the staged data and resets it under the lock, then merges outside it. Each staged
    /// package replaces its entry in the server list, and all of its keys are recorded. The url
    /// fields are copied only when staged package data exists.
    /// </summary>
    static void UpdateSeverFileData()
    {
        JSONObject pkg_file_list = null;

        lock (m_lock_temp_server_data)
        {
            if (m_temp_server_file_data != null &&
                m_temp_server_file_data["pkg"] != null &&
                m_temp_server_file_data["pkg"].type == JSONObject.Type.OBJECT)
            {
                m_local_server_file_data.SetField("url", m_temp_server_file_data["url"]);
                m_local_server_file_data.SetField("url_bak", m_temp_server_file_data["url_bak"]);

                pkg_file_list = m_temp_server_file_data["pkg"];
                m_temp_server_file_data = new JSONObject(JSONObject.Type.OBJECT);
            }
        }

        if (pkg_file_list != null)
        {
            JSONObject pkg_json = m_local_server_file_data["pkg"];

            if (pkg_json == null || pkg_json.type != JSONObject.Type.OBJECT)
            {
                pkg_json = new JSONObject(JSONObject.Type.OBJECT);
            }

            BetterList<string> key_list = pkg_file_list.keys;

            for (int i = 0, key_count = pkg_file_list.keys_count; i < key_count; i++)
            {
                JSONObject pkg_json_item = pkg_file_list[key_list[i]];

                pkg_json.SetField(key_list[i], pkg_json_item);

                BetterList<string> file_key_list = pkg_json_item.keys;
                for (int j = 0, key_count2 = pkg_json_item.keys_count; j < key_count2; j++)
                {
                    RecordAssetKey(key_list[i], file_key_list[j]);
                }
            }

            m_local_server_file_data.SetField("pkg", pkg_json);
        }
    }

    /// <summary>
    /// A package update writes the package record and also the server list, which unpacking
    /// changed. A file update writes the file record. Any failed write makes the result false, but
    /// the remaining writes are still attempted.
    /// </summary>
    static bool SaveLocalAssetsInfo(bool file_update, bool pkg_update)
    {
        bool result = true;

        if (pkg_update)
        {
            result = CFileUtil.SaveDecryptString(m_local_pkg_data.ToString(), GetAssetPkgName());
            result = !CFileUtil.SaveDecryptString(m_local_server_file_data.ToString(), GetSvrFileListName()) ? false : result;
        }

        if (file_update)
        {

            result = !CFileUtil.SaveDecryptString(m_local_file_data.ToString(), GetAssetFileName()) ? false : result;
        }

        return result;
    }

    /// <summary>
    /// Works from the end of the copy list and handles at most ten items per call, since count
    /// reaches 10 before the early return, so a large copy set is spread over several calls. A
    /// failed copy goes to the download queue without adding its size again, because AddCopyList
    /// already counted it.
    /// </summary>
    public static void ProcessAssetsCopyFromRaw()
    {
        int count = 0;
        for (int i = m_wait_copy_list.Count - 1; i >= 0; i--)
        {
            if (count > 9)
            {
                return;
            }
            count++;
            AssetInfo assetInfo = m_wait_copy_list[i];
            m_wait_copy_list.RemoveAt(i);
            if (HasLocalTakeOver(assetInfo))
            {
                m_needful_assets_loaded_size += assetInfo.m_size;
            }
            else
            {
                m_wait_download_list.Add(assetInfo);
                AssetDownloadManager.AddWaitList(assetInfo);
            }
        }
    }

    /// <summary>
    /// Moves every redownload item back to the wait list and the downloader. Sizes are not added
    /// again, because they were counted when first queued.
    /// </summary>
    public static void ProcessAssetsWaitReDownload()
    {
        if (m_wait_redownload_list.Count > 0)
        {
            List<AssetInfo> local_buf = new List<AssetInfo>();
            lock (m_lock_wait_redownload_list)
            {
                local_buf.AddRange(m_wait_redownload_list);
                m_wait_redownload_list.Clear();
            }

            for (int i = 0, len = local_buf.Count; i < len; i++)
            {
                m_wait_download_list.Add(local_buf[i]);
                AssetDownloadManager.AddWaitList(local_buf[i]);
            }

        }
    }

    public static void AddDownloadedInfoList(List<DownloadedAssetInfo> downloaded_list)
    {
        lock (m_lock_downloaded_info_list)
        {
            m_downloaded_info_list.AddRange(downloaded_list);
        }
    }

    public static void AddReDownLoadedList(List<AssetInfo> redownloaded_list)
    {
        lock (m_lock_wait_redownload_list)
        {
            m_wait_redownload_list.AddRange(redownloaded_list);
        }
    }

    public static bool NeedReloadBase
    {
        get { return m_need_reload_base; }
        set { m_need_reload_base = value; }
    }

    static byte[] m_fi_cache_bytes = new byte[1024];
    /// <summary>
    /// Reads the file in 1024-byte chunks through a shared buffer and counts the matching bytes
    /// from the start. The result is true only when that count reaches bytes_len. The length check
    /// comes first, which keeps index within bytes.
    /// </summary>
    static bool IsFileByteMatch(FileInfo fi, byte[] bytes, int bytes_len)
    {
        if (fi.Length != bytes_len)
        {
            return false;
        }
        int index = 0;
        using (FileStream fs = fi.OpenRead())
        {
            while (true)
            {
                int read_len = fs.Read(m_fi_cache_bytes, 0, m_fi_cache_bytes.Length);
                if (read_len == 0)
                {
                    break;
                }
                for (int i = 0; i < read_len; i++)
                {
                    if (bytes[index] == m_fi_cache_bytes[i])
                    {
                        index++;
                    }
                    else
                    {
                        break;
                    }
                }
            }
        }
        return index == bytes_len;
    }

    /// <summary>
    /// Resets both counters and empties the wait, redownload, hand-over and downloaded-info lists,
    /// taking each list's lock where one exists.
    /// </summary>
    static void ClearDownloadData()
    {
        m_needful_assets_total_size = 0;
        m_needful_assets_loaded_size = 0;

        m_wait_download_list.Clear();

        lock (m_lock_wait_redownload_list)
        {
            m_wait_redownload_list.Clear();
        }

        lock (m_lock_downloaded_list)
        {
            m_handle_download_list.Clear();
        }

        lock (m_lock_downloaded_info_list)
        {
            m_downloaded_info_list.Clear();
        }
    }

    /// <summary>
    /// Rebuilds the full key from the name and params, so "a.png" with ".force" becomes
    /// "a.png---.force".
    /// </summary>
    public static JSONObject AssetInfoToJson(AssetInfo asset_item)
    {
        JSONObject result = new JSONObject(JSONObject.Type.OBJECT);
        result.SetField("key", new JSONObject(asset_item.m_asset_name + SPLIT + asset_item.m_param));
        result.SetField("md5", new JSONObject(asset_item.m_md5));
        result.SetField("size", new JSONObject(asset_item.m_size));
        result.SetField("ts", new JSONObject(asset_item.m_timestamp));
        return result;
    }

    /// <summary>
    /// Project-relative folder that holds the debug record and the debug assets. It is read by
    /// CheckAndMergeDebugJson and GetRawAssetPath.
    /// </summary>
    public static string PACKAGE_GEN_PATH = "./Assets/AssetSvr/Android/";
    public static string PACKAGE_PLATFORM_PUBLISH_PATH = "./Assets/StreamingAssets/AssetSvr/Android/";
}
