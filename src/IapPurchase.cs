/*
 * Runs an in-app gem purchase in two stages, each polled once per frame against a real-time limit.
 * First comes a store purchase through IapUtil, or in the macOS editor a locally built
 * transaction. Then a gem_recharge server request is built from that transaction. The static
 * fields carry state between the stages, so two overlapping purchases would overwrite each other's
 * state, and Purchase with retry set reuses the transaction the previous run left in
 * m_cur_transaction. The coroutines run on an IOSPurchaseHelper component that the Async methods
 * find or add on the manager object. An encrypted JSON file keyed by transaction id holds records
 * that DelayServerPuchase can resend and that a server success deletes.
 */
using Prime31;
using System.IO;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class IapPurchase
{
    /// <summary>
    /// Last outcome code, read through GetLastErrorCode; reset to 0 at the start of InitIapUtil and
    /// after a server success.
    /// </summary>
    private static int m_error_code;
    /// <summary>
    /// Progress marker of the current purchase, copied into IapLocalBrief.m_step;
    /// DelayServerPuchase resends only records whose step is SEND_SERVER_BEGIN.
    /// </summary>
    private static IAP_PURCHASE_STEP m_purchase_step;
    private static bool m_is_regular_sending = false;
    /// <summary>
    /// Transaction from the latest store step; a retry run skips that step and reads this value, so
    /// it must still hold the earlier purchase.
    /// </summary>
    private static GooglePurchase m_cur_transaction;
    public static bool m_is_delay_purchasing = false;
    public static bool m_init_over = false;
    public static bool m_last_purchase_over = false;

    /// <summary>
    /// One purchase as sent to the server and as stored under its transaction id in the local file.
    /// GetJsonFromIapLocal and ParseIapLocal convert it both ways, but m_amount is never stored,
    /// and m_time is read back from game_time while writing stamps the current game time.
    /// </summary>
    public struct IapLocalBrief
    {
        public long m_time;
        public int user_id;
        public long m_seq_no;
        public int m_gem_num;
        public string m_product_id;
        public string m_transaction_id;
        public string m_receipt;
        public long m_promotion_id;
        public long m_project_id;
        public bool m_is_retry;
        public int m_error_code;
        public int m_step;
        public string m_amount;
        public int m_sand_box;
        public string m_purchase_token;
        public string m_package_name;
    }

    /// <summary>
    /// Numbered from 0 in this order; the int value is what a record's step field holds.
    /// </summary>
    public enum IAP_PURCHASE_STEP
    {
        SEND_APPLE_BEGIN = 0,
        SEND_APPLE_END,
        SEND_SERVER_BEGIN,
        SEND_SERVER_END,
    }

    public static bool IsRegularSending
    {
        get { return m_is_regular_sending; }
        set { m_is_regular_sending = value; }
    }

    /// <summary>
    /// Finds or adds the helper component on the manager object, then lets it run
    /// DelayServerPuchase with m_is_delay_purchasing raised; iap_gem receives the gem count only on
    /// success.
    /// </summary>
    public static void AsyncDelayPurchase(IapGem iap_gem)
    {
        IOSPurchaseHelper objTemp = Manager.GetManagerObj().GetComponent<IOSPurchaseHelper>();
        if (objTemp == null)
        {
            objTemp = Manager.GetManagerObj().AddComponent<IOSPurchaseHelper>();
        }
        objTemp.StartCoroutine(objTemp.CheckExceptionPurchase(iap_gem));
    }   

    public static int GetLastErrorCode()
    {
        return m_error_code;
    }

    public static bool CanPurchase()
    {
        return IapUtil.IsProductListValid();
    }

    /// <summary>
    /// Finds or adds the helper component, whose InitIapUtil runs init and starts the product-list
    /// poll.
    /// </summary>
    public static void AsyncInitIapUtil()
    {
        IOSPurchaseHelper objTemp = Manager.GetManagerObj().GetComponent<IOSPurchaseHelper>();
        if (objTemp == null)
        {
            objTemp = Manager.GetManagerObj().AddComponent<IOSPurchaseHelper>();
        }
        objTemp.InitIapUtil();
    }

    public static bool GetInitOver()
    {
        return m_init_over;
    }

    /// <summary>
    /// Does nothing when IapUtil already reports a valid product list. Otherwise it installs
    /// callbacks that set has_init_finish to 1 on success or -1 on failure, calls IapUtil.Init, and
    /// polls once per frame for up to 15 real seconds. A timeout leaves the flag at 0, and the
    /// coroutine still ends normally.
    /// </summary>
    public static IEnumerator  InitIapUtil()
    {
        m_error_code = 0;
        if (IapUtil.IsProductListValid() == false)
        {
            int has_init_finish = 0;
            IapUtil.receivedEventCallBack = (List<GooglePurchase> purchases, List<GoogleSkuInfo> skus) =>
            {
                Debug.Log("[purchases:]" + skus.ToString());
                has_init_finish = 1;
            };
            IapUtil.receivedFailEventCallBack = (string error) =>
            {
                has_init_finish = -1;
            };

            IapUtil.Init();
            // realtimeSinceStartup ignores Time.timeScale, so a paused game does not stretch the
            // 15-second wait.
            float apple_end_time = Time.realtimeSinceStartup + 15;
            while (Time.realtimeSinceStartup < apple_end_time && has_init_finish == 0)
            {
                yield return null;
            }

            if (has_init_finish == -1)
            {
                yield break;
            }
            m_error_code = 0;
        }
        yield break;
    }

    /// <summary>
    /// Returns without contacting the server when the product list is invalid or the store step
    /// fails or times out. With retry set, it goes straight to the server step.
    /// </summary>
    public static IEnumerator Purchase(string product_id, long instant_id = 0, long project_id = 0, bool retry = false, int uid = 0, long gem_seq = 0)
    {

        Debug.LogError("[IAP]Purchase id" + product_id + "instant_id" + instant_id + "project_id" + project_id);
        // Preset so that any early exit before a store or server reply leaves a non-zero code for
        // GetLastErrorCode.
        m_error_code = 10102;

        if (IapUtil.IsProductListValid() == false)
        {
            yield break;
        }

        Hashtable param = new Hashtable();

        // Send To Apple
        if (retry == false)
        {
            // In the macOS editor no store is called. After a two-second wait a transaction is
            // built from the product id, a package name of game time followed by uid, and a token
            // prefixed editor-test. On any other platform except Android the store step is skipped
            // entirely.
            if (Application.platform == RuntimePlatform.OSXEditor)
            {
                m_purchase_step = IAP_PURCHASE_STEP.SEND_APPLE_END;
                string packageName = TimerManager.GameTime().ToString() + uid;
                string purchase_token = "editor-test" + TimerManager.GameTime().ToString();
                Dictionary<string,object> dic = new Dictionary<string,object>();

                dic.Add("productId",product_id);
                dic.Add("packageName",packageName);            
                dic.Add("purchaseToken",purchase_token);
                m_cur_transaction = new GooglePurchase(dic);
                yield return new WaitForSeconds(2);
            }
            else if (Application.platform == RuntimePlatform.Android)
            {
                int apple_result = 0;

                m_purchase_step = IAP_PURCHASE_STEP.SEND_APPLE_BEGIN;

                // Callbacks are installed before IapUtil.Purchase is called; both write
                // apple_result, which the loop below polls.
                IapUtil.purchaseFailedCallBack = (string error) =>
                {
                    Debug.LogError("[IAP_TRACK]error:" + error);
                    m_error_code = 10104;

                    apple_result = -1;

                    // A cancel is told apart from other failures only by this substring of the
                    // error text, which switches the code to 10110.
                    if (error.Contains("User canceled"))
                    {
                        m_error_code = 10110;
                    }

                    LogUtil.OperateLog("[IAP_TRACK]purchaseFailedCallBack:" + error);
                };
                IapUtil.purchaseSuccessCallBack = (GooglePurchase transaction) =>
                {
                    Debug.LogError("[IAP_TRACK]consumeSuccessCallBack2");
                    m_purchase_step = IAP_PURCHASE_STEP.SEND_APPLE_END;

                    m_cur_transaction = transaction;

                    apple_result = 1;
                    LogUtil.OperateLog("[IAP_TRACK]purchaseSuccessCallBack:" + transaction.productId);
                };

                // The second argument joins instant_id and project_id with an underscore, e.g. 12
                // and 34 give "12_34".
                IapUtil.Purchase(product_id,instant_id.ToString() + "_" + project_id.ToString());
                // Waits up to 600 real seconds; a timeout leaves apple_result at 0, which exits
                // like a failure with m_error_code still 10102.
                float apple_end_time = Time.realtimeSinceStartup + 600;
                while (Time.realtimeSinceStartup < apple_end_time && apple_result == 0)
                {
                    Debug.LogError("[IAP_TRACK]apple_result =" + apple_result);
                    yield return null;
                }

                if (apple_result != 1)
                {
                    Debug.LogError("[IAP_TRACK]apple_result =" + apple_result);
                    yield break;
                }
            }
        }

        // Send To Server
        Debug.LogError("[IAP_TRACK]send to service");
        int server_result = 0;
        m_purchase_step = IAP_PURCHASE_STEP.SEND_SERVER_BEGIN;

        // The record is built from the arguments and m_cur_transaction; the purchase token fills
        // transaction id, receipt and token alike.
        IapLocalBrief ilb = new IapLocalBrief();
        ilb.user_id = uid;
        ilb.m_seq_no = gem_seq;
        ilb.m_promotion_id = instant_id;
        ilb.m_project_id = project_id;
        ilb.m_transaction_id = m_cur_transaction.purchaseToken;
        ilb.m_gem_num = IapUtil.GetGemByProductId(m_cur_transaction.productId);
        ilb.m_product_id = m_cur_transaction.productId;
        ilb.m_receipt = m_cur_transaction.purchaseToken;
        // Set before copying so the record carries 10105 and step SEND_SERVER_BEGIN, the only step
        // DelayServerPuchase resends.
        m_error_code = 10105;
        ilb.m_error_code = m_error_code;
        ilb.m_step = (int)m_purchase_step;
        ilb.m_is_retry = retry;
        ilb.m_purchase_token = m_cur_transaction.purchaseToken;
        ilb.m_package_name = m_cur_transaction.packageName;
        // Sand box is 1 when the transaction has no order id, 0 otherwise.
        ilb.m_sand_box = m_cur_transaction.orderId == null || string.IsNullOrEmpty(m_cur_transaction.orderId) ? 1 : 0;

        m_is_regular_sending = true;
        NetReq task = ServerPurchase(ilb);
        NetSocketProtocol.AddRequest(task);
        // Polls the request once per frame for up to 120 real seconds; m_is_regular_sending stays
        // true for the whole wait.
        float server_end_time = Time.realtimeSinceStartup + 120;
        while (Time.realtimeSinceStartup < server_end_time)
        {
            if (task.isDone)
            {
                // Any completion sets -1, success or not, so only the timeout leaves 0 and reaches
                // the timeout log below.
                server_result = -1;
                if (task.m_err_code == 0)
                {
                    ServerPurchaseSucCallBack(ilb);
                }
                else
                {                  
                    ServerPurchaseFailCallBack();
                }
                break;
            }
            yield return null;
        }
        m_is_regular_sending = false;

        if (server_result == 0)
        {
            LogUtil.OperateLog("[IAP_TRACK]purchase svr timeout");
        }
        yield break;
    }

    /// <summary>
    /// Marks the step done on the local copy only, removes the stored entry with this transaction
    /// id from the file, clears the error code and reports the gem count to tracking.
    /// </summary>
    static private void ServerPurchaseSucCallBack(IapLocalBrief ilb)
    {
        m_purchase_step = IAP_PURCHASE_STEP.SEND_SERVER_END;
        ilb.m_step = (int)m_purchase_step;
        DeleteLocalData(ilb);
        m_error_code = 0;
        trackPurchase(ilb.m_gem_num);
        LogManager.DebugLog("server purchase successfully");
    }

    static private void ServerPurchaseFailCallBack()
    {
        LogManager.DebugLog("server purchase failed");
    }

    /// <summary>
    /// Resend request for DelayServerPuchase: the same parameters as ServerPurchase but the
    /// operate_gem_recharge action.
    /// </summary>
    static private NetReq PostPurchase(IapLocalBrief ilb)
    {
        NetReq task = new NetReq(Const.s_iap_url, "operate_gem_recharge");
        FillNetParam(ref task, ilb);
        return task;
    }

    /// <summary>
    /// Resends at most one stored record, the first key of the decrypted file, and only if its step
    /// is SEND_SERVER_BEGIN. A file that fails to load or parse is deleted. On success the record
    /// is removed and iap_gem gets its gem count. A server error above 0 other than 10000 also
    /// removes it, while 10000, a non-positive code or the 15-second timeout keep it in the file.
    /// </summary>
    public static IEnumerator DelayServerPuchase(IapGem iap_gem)
    {
        string file_path = GetLocalDataPath();
        if (File.Exists(file_path))
        {
            JSONObject iap_json = null;
            // Load, decrypt and parse errors are only logged; iap_json stays null and the IsObject
            // check below handles it.
            try
            {
                string iap_file = CFileUtil.LoadFile(file_path);
                //解密json
                iap_file = DecryptUserInfo(iap_file);
                iap_json = new JSONObject(iap_file);
            }
            catch (System.Exception e)
            {
                if (e != null && e.StackTrace != null)
                {
                    Debug.LogError(e.StackTrace);
                }
                else
                {
                    Debug.LogError("Unknow Exception!");
                }
            }

            if (!JSONObject.IsObject(iap_json))
            {
                CFileUtil.DeleteFile(file_path);
                iap_json = new JSONObject(JSONObject.Type.OBJECT);
            }
            else
            {
                LogManager.DebugLog("delay server purchase valid json. count = " + iap_json.keys_count);
                if (iap_json.keys_count > 0)
                {
                    string key = iap_json.keys[0];

                    IapLocalBrief ilb = new IapLocalBrief();
                    if (ParseIapLocal(iap_json[key], ref ilb))
                    {
                        LogManager.DebugLog("purchase " + key + " ; json: " + iap_json[key].ToString());

                        // A record at any other step ends the coroutine without a request and
                        // stays in the file.
                        if (ilb.m_step != (int)IAP_PURCHASE_STEP.SEND_SERVER_BEGIN)
                        {
                            yield break;
                        }

                        NetReq task = PostPurchase(ilb);
                        int server_result = 0;
                        NetSocketProtocol.AddRequest(task);
                        float server_end_time = Time.realtimeSinceStartup + 15;

                        while(true)
                        {
                            if (Time.realtimeSinceStartup > server_end_time)
                            {
                                break;
                            }

                            if (task.isDone)
                            {
                                if (task.m_err_code == 0)
                                {
                                    server_result = 1;
                                }
                                else
                                {
                                    server_result = -1;
                                }
                                break;
                            }
                            yield return null;
                        }

                        if (server_result == -1)
                        {
                            LogManager.DebugLog("iap delay purchase failed:" + task.m_err_code);
                            if (task.m_err_code > 0 && task.m_err_code != 10000)
                            {
                                DeleteLocalData(ilb);
                                yield break;
                            }
                        }
                        else if (server_result == 1)
                        {
                            LogManager.DebugLog("iap delay purchase successfully");
                            iap_gem.m_gem_num = ilb.m_gem_num;
                            DeleteLocalData(ilb);
                            yield break;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Request for the regular purchase path, action gem_recharge, filled by FillNetParam.
    /// </summary>
    static private NetReq ServerPurchase(IapLocalBrief ilb)
    {
        Debug.LogError("[IAP_TRACK]ServerPurchase");
        NetReq task = new NetReq(Const.s_iap_url, "gem_recharge");
        FillNetParam(ref task, ilb);
        Debug.LogError("[IAP_TRACK]]" + task.ToString());
        return task;
    }

    /// <summary>
    /// Entry point for a purchase: starts Purchase through the helper component, so
    /// m_last_purchase_over stays false until both stages end.
    /// </summary>
    public static void AsyncPurchase(string product_id, long instant_id = 0, long project_id = 0, bool retry = false, int uid = 0, long gem_seq = 0)
    {
        IOSPurchaseHelper objTemp = Manager.GetManagerObj().GetComponent<IOSPurchaseHelper>();
        if (objTemp == null)
        {
            objTemp = Manager.GetManagerObj().AddComponent<IOSPurchaseHelper>();
        }
        objTemp.Purchase(product_id, instant_id, project_id, retry,uid,gem_seq);
    }

    public static bool GetLastPurchaseStatus()
    {
        return m_last_purchase_over;
    }

    /// <summary>
    /// Parameter set shared by both request actions; key2 is always "0", key3 carries
    /// m_transaction_id, and m_receipt is not sent.
    /// </summary>
    static private void FillNetParam(ref NetReq task, IapLocalBrief ilb)
    {
        task.AddParam("key0", ilb.m_gem_num.ToString());
        task.AddParam("key1", ilb.m_seq_no.ToString());
        task.AddParam("key2", 0.ToString());
        task.AddParam("key3", ilb.m_transaction_id);
        task.AddParam("key4", ilb.m_promotion_id.ToString());
        task.AddParam("key5", ilb.m_project_id.ToString());
        task.AddParam("purchase_token", ilb.m_purchase_token);
        task.AddParam("item_id", ilb.m_product_id);
        task.AddParam("user_id", ilb.user_id.ToString());
        task.AddParam("package_name",ilb.m_package_name);
        task.AddParam("is_sand_box", ilb.m_sand_box.ToString());
    }

    /// <summary>
    /// Every write of the local file passes through this and every read through DecryptUserInfo, so
    /// the pair must stay inverse.
    /// </summary>
    static private string EncryptUserInfo(string en_user_info)
    {
        return ExternalLib.EncryptString(en_user_info);
    }

    static private string DecryptUserInfo(string de_user_info)
    {
        return ExternalLib.DecryptString(de_user_info);
    }

    #region Local Process

    /// <summary>
    /// Rewrites the local file with every entry except the one keyed by ilb.m_transaction_id.
    /// Example: a file with keys A and B and a transaction id of B is saved back holding only A. A
    /// missing or unparsable file ends up as an encrypted empty object. Exceptions are only logged.
    /// </summary>
    static private void DeleteLocalData(IapLocalBrief ilb)
    {
        try
        {
            string file_path = GetLocalDataPath();
            JSONObject	newJson = new JSONObject(JSONObject.Type.OBJECT);
            if (File.Exists(file_path))
            {
                string iap_file = string.Empty;
                iap_file = CFileUtil.LoadFile(file_path);
                iap_file = DecryptUserInfo(iap_file);
                JSONObject old_json = new JSONObject(iap_file);
                if (!JSONObject.IsObject(old_json))
                {
                    CFileUtil.DeleteFile(file_path);
                    old_json = new JSONObject(JSONObject.Type.OBJECT);
                }
                else
                {
                    int count = old_json.keys_count;
                    for (int i = 0; i < count; i++)
                    {
                        string key = old_json.keys[i];
                        if (ilb.m_transaction_id != key)
                        {
                            newJson.SetField(key,old_json[key]);
                        }
                    }
                }
            }

            //加密json
            string en_json_str = EncryptUserInfo(newJson.ToString());
            CFileUtil.SaveFile(file_path, en_json_str);
            // A second save is tried only when the file still does not exist after the first.
            if (!File.Exists(file_path))
            {
                CFileUtil.SaveFile(file_path, en_json_str);
            }
        }
        catch (System.Exception e)
        {
            if (e != null && e.StackTrace != null)
            {
                Debug.LogError(e.StackTrace);
            }
            else
            {
                Debug.LogError("Unknow Exception!");
            }
        }
    }

    /// <summary>
    /// Adds or replaces the entry keyed by ilb.m_transaction_id, so storing one transaction twice
    /// keeps only the latest record. Text that is not a JSON object makes it delete the file and
    /// start from an empty object, dropping earlier entries.
    /// </summary>
    public static void RecordLocalData(IapLocalBrief ilb)
    {
        try
        {
            string file_path = GetLocalDataPath();
            string iap_file = string.Empty;
            if (File.Exists(file_path))
            {
                iap_file = CFileUtil.LoadFile(file_path);
                //解密json
                iap_file = DecryptUserInfo(iap_file);
            }

            JSONObject json = new JSONObject(iap_file);
            if (!JSONObject.IsObject(json))
            {
                CFileUtil.DeleteFile(file_path);
                json = new JSONObject(JSONObject.Type.OBJECT);
            }

            JSONObject sub_josn = GetJsonFromIapLocal(ilb);
            json.SetField(ilb.m_transaction_id, sub_josn);

            //加密json
            string en_json_str=EncryptUserInfo(json.ToString());
            CFileUtil.SaveFile(file_path, en_json_str);
            if (!File.Exists(file_path))
            {
                CFileUtil.SaveFile(file_path, en_json_str);
            }

            LogManager.DebugLog("record iap record : " + file_path);
            LogManager.DebugLog("record iap json : " + json.ToString());
        }
        catch (System.Exception e)
        {
            if (e != null && e.StackTrace != null)
            {
                Debug.LogError(e.StackTrace);
            }
            else
            {
                Debug.LogError("Unknow Exception!");
            }
        }
    }

    /// <summary>
    /// Returns the entry under the last key of the local file, encrypted on its own. It returns an
    /// empty string when the file is missing, holds no entries or fails to read.
    /// </summary>
    public static string GetRecentLocalIap()
    {
        string str = string.Empty;
        try
        {
            string file_path = GetLocalDataPath();
            if (File.Exists(file_path))
            {
                string iap_file = string.Empty;
                iap_file = CFileUtil.LoadFile(file_path);
                iap_file = DecryptUserInfo(iap_file);

                JSONObject json = new JSONObject(iap_file);
                if (JSONObject.IsObject(json))
                {
                    if (json.keys_count > 0)
                    {
                        JSONObject sub_json = json[json.keys[json.keys_count - 1]];

                        str = EncryptUserInfo(sub_json.ToString());
                    }
                }
            }           
        }
        catch (System.Exception e)
        {
            if (e != null && e.StackTrace != null)
            {
                Debug.LogError(e.StackTrace);
            }
            else
            {
                Debug.LogError("Unknow Exception!");
            }
        }
        return str;
    }

    /// <summary>
    /// game_time is stamped with the current game time, not ilb.m_time; strings go through
    /// StringJson, numbers and bools through the JSONObject constructors.
    /// </summary>
    static private JSONObject GetJsonFromIapLocal(IapLocalBrief ilb)
    {
        JSONObject	json = new JSONObject(JSONObject.Type.OBJECT);
        json.SetField("game_time", new JSONObject(TimerManager.GameTime()));
        json.SetField("user_id", new JSONObject(ilb.user_id)); 
        json.SetField("seq_no", new JSONObject(ilb.m_seq_no));
        json.SetField("gem_num", new JSONObject(ilb.m_gem_num));
        json.SetField("product_id", JSONObject.StringJson(ilb.m_product_id));
        json.SetField("transaction_id", JSONObject.StringJson(ilb.m_transaction_id));
        json.SetField("receipt", JSONObject.StringJson(ilb.m_receipt));
        json.SetField("promotion_id", new JSONObject(ilb.m_promotion_id));
        json.SetField("project_id", new JSONObject(ilb.m_project_id));
        json.SetField("error_code", new JSONObject(ilb.m_error_code));
        json.SetField("step", new JSONObject(ilb.m_step));
        json.SetField("retry", new JSONObject(ilb.m_is_retry));
        json.SetField("package_name", JSONObject.StringJson(ilb.m_package_name));
        json.SetField("purchase_token", JSONObject.StringJson(ilb.m_purchase_token));
        json.SetField("sand_box", new JSONObject(ilb.m_sand_box));

        return json;
    }

    /// <summary>
    /// Fills ilb field by field from a stored entry. It returns false when the entry is not valid
    /// or any read throws, and ilb may then be partly filled. sand_box is optional: without it
    /// m_sand_box keeps the value ilb had on entry.
    /// </summary>
    static private bool ParseIapLocal(JSONObject json, ref IapLocalBrief ilb)
    {
        if (JSONObject.IsValid(json))
        {
            try
            {
                ilb.m_time = json["game_time"].l;
                ilb.user_id = (int)json["user_id"].l;
                ilb.m_seq_no = json["seq_no"].l;
                ilb.m_gem_num = (int)json["gem_num"].l;
                ilb.m_product_id = json["product_id"].str;
                ilb.m_transaction_id = json["transaction_id"].str;
                ilb.m_receipt = json["receipt"].str;
                ilb.m_promotion_id = json["promotion_id"].l;
                ilb.m_project_id = json["project_id"].l;
                ilb.m_error_code = (int)json["error_code"].l;
                ilb.m_step = (int)json["step"].l;
                ilb.m_is_retry = json["retry"].b;
                ilb.m_package_name = json["package_name"].str;
                ilb.m_purchase_token = json["purchase_token"].str;
                if (json.HasField("sand_box"))
                {
                    ilb.m_sand_box = json["sand_box"].n1;
                }
            }
            catch (System.Exception e)
            {
                Debuger.LogError("Parse Error!");
                LogManager.DebugLog("Parse Iap Local Exception: " + e.Message);
                return false;
            }
        }
        else
        {
            LogManager.DebugLog("Parse Iap Local Not Valid ");
            return false;
        }
        return true;
    }

    /// <summary>
    /// One fixed file under the persistent data path holds every stored record, whatever its
    /// user_id.
    /// </summary>
    static private string GetLocalDataPath()
    {
        return Util.GetPersistentDataPath() + "iap_info.txt";
    }
    #endregion

    /// <summary>
    /// Maps a gem count to one of seven MAT_PAY actions, e.g. 1100 gems to MAT_PAY_3. Any unlisted
    /// count, 0 included, is reported as MAT_PAY_1, the same as 100.
    /// </summary>
    public static void trackPurchase(int currentBuyGemsNum)
    {
        Debug.LogError("[trackPurchase currentBuyGemsNum]" + currentBuyGemsNum);
	    switch (currentBuyGemsNum)
	    {
        case 100:
            {
                LYUtil.TrackMATAction((int)MAT_ACTION.MAT_PAY_1);
                break;
            }

	    case 500:
	    {
	        LYUtil.TrackMATAction((int)MAT_ACTION.MAT_PAY_2);
		    break;
	    }

	    case 1100:
	    {
	        LYUtil.TrackMATAction((int)MAT_ACTION.MAT_PAY_3);
		    break;
	    }

	    case 2500:
	    {
	        LYUtil.TrackMATAction((int)MAT_ACTION.MAT_PAY_4);
		    break;
	    }

	    case 3750:
	    {
	        LYUtil.TrackMATAction((int)MAT_ACTION.MAT_PAY_5);
		    break;
	    }

	    case 7500:
	    {
	        LYUtil.TrackMATAction((int)MAT_ACTION.MAT_PAY_6);
		    break;
	    }

	    case 18000:
	    {
	        LYUtil.TrackMATAction((int)MAT_ACTION.MAT_PAY_7);
		    break;
	    }
	    default:
	    {
            LYUtil.TrackMATAction((int)MAT_ACTION.MAT_PAY_1);
		    break;
	    }
	    }
    }
}
