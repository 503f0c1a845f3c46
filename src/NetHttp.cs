/*
 * Sends queued HTTP packages and turns each response into table data for a single receive
 * callback. AddPackage appends to a static waiting list. Each SendRequest coroutine, started once
 * per frame by NetHttpHelper, takes the oldest package, fetches its URL with WWW under the
 * package's time-out, and fills in the package's error, time-out flag, return code and table list.
 * ParseData reads a JSON header between braces, then StringSplit cuts bracketed table headers and
 * their payloads, decrypting flagged payloads into shared static buffers before splitting them
 * again. The callback set by SetPackageReceiveCallback receives every dequeued package, failed
 * ones included.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class NetHttp
{
    /// <summary>
    /// Created once by Init; ClearPackage calls into it, so Init must run first.
    /// </summary>
    public static NetHttpHelper m_netHelper = null;
    /// <summary>
    /// Invoked directly with the package seq at the end of every SendRequest that dequeued a
    /// package, so it has to be set before the first package finishes.
    /// </summary>
    private static Callback<int, HttpPackage> m_receive_call_back = null;

    /// <summary>
    /// Copy of NetReq's last request cost in milliseconds, refreshed after each request and
    /// returned as text by GetLastNetCost.
    /// </summary>
    private static long m_last_request_cost = 0;
    /// <summary>
    /// First-in, first-out list of packages not yet sent; SendRequest removes from the front.
    /// </summary>
    private static List<HttpPackage> m_waiting_list = new List<HttpPackage>();

    /// <summary>
    /// Capacity in bytes of the two decryption buffers, passed to DecryptContent as their size.
    /// </summary>
    public static int RESPONSE_LENGTH = 102400;
    /// <summary>
    /// Output buffer for decrypted payloads, shared by all requests; reuse across coroutines works
    /// because ParseData runs without yielding, so two parses never overlap on the main thread.
    /// </summary>
    private static byte[] s_data_bytes = new byte[RESPONSE_LENGTH];
    /// <summary>
    /// Second work buffer handed to DecryptContent alongside s_data_bytes.
    /// </summary>
    private static byte[] s_data_bytes_temp = new byte[RESPONSE_LENGTH];

    public static void Init()
    {
        if (m_netHelper == null)
        {
            // The helper component's Update is what starts SendRequest, so nothing is sent before
            // Init.
            m_netHelper = Manager.GetManagerObj().AddComponent<NetHttpHelper>();
        }
    }

    public static void SetPackageReceiveCallback(Callback<int, HttpPackage> fin_cb)
    {
        m_receive_call_back = fin_cb;
    }

    public static void AddPackage(HttpPackage pkg)
    {
        m_waiting_list.Add(pkg);
    }

    /// <summary>
    /// Does nothing; queued packages stay in the list.
    /// </summary>
    public static void RemovePackage(int seq)
    {

    }

    public static void ClearPackage()
    {
        m_waiting_list.Clear();
        // Stopping the coroutines also drops any request in flight, and its callback then never
        // fires.
        m_netHelper.StopAll();
    }

    /// <summary>
    /// Handles at most one package per call; since NetHttpHelper starts a call every frame, several
    /// requests can be in flight at once, each in its own coroutine.
    /// </summary>
    public static IEnumerator SendRequest()
    {
        HttpPackage pkg = null;
        if (m_waiting_list.Count == 0)
        {
            yield break;
        }
        else
        {
            pkg = m_waiting_list[0];
            m_waiting_list.RemoveAt(0);
        }

        // send request
        float begin_time = Time.realtimeSinceStartup;
        float curr_time = begin_time;
        bool is_time_out = false;

        WWW www = null;
        if (!string.IsNullOrEmpty(pkg.m_url))
        {
            www = new WWW(pkg.m_url);
            // Polls once per frame. When elapsed real time exceeds m_time_out the flag is set and
            // the loop ends on the next check, leaving the download unfinished. Example: with
            // m_time_out 15 and a start at 100.0, it gives up on the first frame after 115.0.
            while (!www.isDone && !is_time_out)
            {
                curr_time = Time.realtimeSinceStartup;
                if (curr_time - begin_time > pkg.m_time_out)
                {
                    Debuger.LogError("async request time out, cost: " + (curr_time - begin_time));
                    is_time_out = true;
                }
                yield return null;
            }
            // parse error
            if (www.error != null || is_time_out)
            {
                Debuger.LogError(Time.realtimeSinceStartup + ":[Net error]: " + pkg.m_url + " , err= " + www.error + " , time_out= " + is_time_out);
                if (www.error != null)
                {
                    pkg.m_error = www.error;
                }

                if (is_time_out)
                {
                    pkg.m_is_time_out = is_time_out;
                }
                // Time-outs and transport errors both get NET_ERR, so the receiver treats them
                // alike.
                pkg.m_ret_code = NetHttpProtocol.NET_ERR;
            }
            else
            {
                // Negative results are read as DATA_ERROR values and stored only as an error name,
                // leaving m_ret_code unset here; a server ret_code below zero takes this same
                // path.
                int ret = ParseData(www.bytes, ref pkg);
                if (ret < 0)
                {
                    Debug.LogError("parse http data error:" + (DATA_ERROR)ret);
                    pkg.m_error = ((DATA_ERROR)ret).ToString();
                }
                else
                {
                    pkg.m_ret_code = ret;
                }
            }
            // Disposing after a time-out also cancels the unfinished download.
            www.Dispose();
        }
        else
        {
            Debuger.LogError("[Net error]: request_url null or empty");
            // The callback below still fires, with only m_error set.
            pkg.m_error = "request url empty.";
        }

        // Elapsed time is measured for every outcome, including time-outs and empty URLs, and
        // becomes the reqcost sent with later requests.
        pkg.m_time_cost = Time.realtimeSinceStartup - begin_time;
        NetReq.SetLastNetCost(pkg.m_time_cost);
        m_last_request_cost = NetReq.GetLastNetCost();
        //分发消息
        m_receive_call_back(pkg.m_seq, pkg);
    }

    /// <summary>
    /// Returns the server ret_code on success or a negative DATA_ERROR. Table payloads are appended
    /// to pkg.m_data_list only when the header checks pass and either ret_code is 0 or refresh_code
    /// is 1.
    /// </summary>
    private static int ParseData(byte[] data, ref HttpPackage pkg)
    {
        if (data == null || data.Length == 0)
        {
            return (int)DATA_ERROR.PARSE_NULL;
        }

        int cur_index = 0;
        // The 10-byte array is only a placeholder; GetResHeader replaces it with one sized to the
        // header.
        byte[] res_header_bytes = new byte[10];
        if (!GetResHeader(data, ref res_header_bytes, ref cur_index))
        {
            return (int)DATA_ERROR.HEADER_NULL;
        }

        JSONObject resHeader = new JSONObject(res_header_bytes, false);
        if (!JSONObject.IsValid(resHeader))
        {
            return (int)DATA_ERROR.HEADER_NULL;
        }
        if (!resHeader.HasField("ret_code"))
        {
            return (int)DATA_ERROR.NO_RET_CODE;
        }
        int ret_code = (int)resHeader["ret_code"].n;
        LogManager.LocalLog("[seq]:" + pkg.m_seq + ", time:" + TimerManager.GameTime() + ", ret_code:" + ret_code);

        int refresh_code = 0;
        // A non-zero ret_code ends parsing with no tables, unless the header also carries
        // refresh_code 1; in that case the tables are still read and the non-zero code is
        // returned.
        if (ret_code != 0)
        {
            if (resHeader.HasField("refresh_code"))
            {
                refresh_code = (int)resHeader["refresh_code"].n;
            }
            if(refresh_code != 1)
            {
                return ret_code;
            }
        }
        // ret_time_s is only checked for presence; its value is not read here.
        if (!resHeader.HasField("ret_time_s"))
        {
            return (int)DATA_ERROR.NO_RET_TIME;
        }

        // find data, store data temporary
        Dictionary<string, DataTableBrief> data_hash = new Dictionary<string, DataTableBrief>();
        int ret = 0;
        // Splitting starts just past the header's closing brace, so top-level entries come from
        // the bytes after the JSON.
        ret = StringSplit(data, ref data_hash, cur_index);
        if (ret != (int)SPLIT_ERROR.NORMAL)
        {
            Debug.LogError("string split failed: " + (SPLIT_ERROR)ret);
            return (int)DATA_ERROR.PARSE_NULL;
        }

        //解密(后切分)
        Dictionary<string, DataTableBrief> data_hash_temp = new Dictionary<string, DataTableBrief>();
        string k;
        DataTableBrief data_item;
        int decrypt_ret;
        foreach (var from in data_hash.Keys)
        {
            k = from;
            data_item = data_hash[k];
            if (data_item.m_en_flag == 1)
            {
                // Decrypts into s_data_bytes; the second split reads that buffer from index 0 and
                // stops at the first zero byte.
                decrypt_ret = ExternalLib.DecryptContent(data_item.m_byte_data, data_item.m_byte_data.Length, s_data_bytes, RESPONSE_LENGTH, s_data_bytes_temp, RESPONSE_LENGTH);
                if (decrypt_ret < 0)
                {
                    Debug.LogError("decrypt failed: [" + k + "]  " + decrypt_ret);
                    string str = "[decrypt content error], code:" + ret_code + ", refresh_code:" + refresh_code + ", seq:" + pkg.m_seq + ", data_len:" + data_item.m_byte_data.Length + ", ret:" + decrypt_ret;
                    Hashtable param = new Hashtable();
                    param.Add("log_content", str);
                    MsgManager.Broadcast(MsgHelper.Action("system", "action_send_operate_log"), param);
                    // A failed decrypt is reported through an operate-log broadcast and that
                    // container is skipped; the remaining containers are still processed.
                    continue;
                }
                // Inner tables take the container's timestamp via need_save, and a later container
                // holding the same table name replaces the earlier entry.
                ret = StringSplit(s_data_bytes, ref data_hash_temp, 0, true, data_item.m_timestamp);
                if (ret != (int)SPLIT_ERROR.NORMAL)
                {
                    // Inner split failures are only logged. ret is overwritten, but ParseData
                    // still returns ret_code, and StringSplit has already removed the tables that
                    // call added.
                    LogManager.DebugLog("DataManager string split failed: [" + k + "]  " + (SPLIT_ERROR)ret);
                    Debug.LogError("DataManager string split failed: [" + k + "]  " + (SPLIT_ERROR)ret);
                }
            }
            else
            {
                ret = StringSplit(data_item.m_byte_data, ref data_hash_temp, 0, true, data_item.m_timestamp);
                if (ret != (int)SPLIT_ERROR.NORMAL)
                {
                    LogManager.DebugLog("DataManager string split failed: [" + k + "]  " + (SPLIT_ERROR)ret);
                    Debug.LogError("DataManager string split failed: [" + k + "]  " + (SPLIT_ERROR)ret);
                }
            }
        }

        foreach (var from in data_hash_temp.Keys)
        {
            DataTableBrief temp = data_hash_temp[from];
            NetReq.TableDataNode data_node = new NetReq.TableDataNode();
            data_node.m_table_name = temp.m_table_name;
            data_node.m_data = temp.m_byte_data;

            pkg.m_data_list.Add(data_node);
        }

        return ret_code;
    }

    /// <summary>
    /// Takes the JSON header as the span from the last '{' (not at index 0) before the first '}',
    /// up to that '}'. It copies that span into res_header and sets cur_index just past it.
    /// Example: for bytes x{"ret_code":0}[... the span is indices 1 to 14 and cur_index becomes 15.
    /// A header with nested braces is cut at its first '}'.
    /// </summary>
    private static bool GetResHeader(byte[] data, ref byte[] res_header, ref int cur_index)
    {
        if (data == null || data.Length == 0)
        {
            return false;
        }

        int start_idx = -1;
        int end_idx = -1;

        for (int i = 0; i < data.Length; i++)
        {
            char temp = (char)data[i];
            // A '{' at index 0 is never taken as the start; a later '{' before the first '}'
            // replaces an earlier one.
            if (temp == '{' && i != 0)
            {
                start_idx = i;

            }
            else if (temp == '}')
            {
                end_idx = i;
                break;
            }
        }

        if (start_idx != -1 && end_idx != -1 && start_idx < end_idx)
        {
            res_header = new byte[end_idx - start_idx + 1];
            Array.Copy(data, start_idx, res_header, 0, end_idx - start_idx + 1);
            cur_index = end_idx + 1;
            return true;
        }

        return false;
    }


    /// <summary>
    /// Scans charArray from index count for entries of the form
    /// [name:md5:timestamp:en_flag:data_len] followed by a payload, and adds each as a
    /// DataTableBrief keyed by name; a repeated name replaces the earlier entry. Returns a
    /// SPLIT_ERROR value. On any error it removes every key this call added, so a name that had
    /// replaced an older entry is left absent rather than restored.
    /// </summary>
    public static int StringSplit(byte[] charArray, ref Dictionary<string, DataTableBrief> tables_dic, long count = 0, bool need_save = false, long timestamp = 0)
    {
        List<string> key_list = new List<string>();
        List<string> failed_list = new List<string>();
        int ret = 0;
        long content_len = 0;
        long start_idx = -1;
        while (count < charArray.Length)
        {
            char c = (char)charArray[count];
            // A zero byte ends the scan, which bounds the split of a decrypted buffer.
            if (c == 0)
            {
                break;
            }
            switch (c)
            {
                case '[':
                    // A later '[' before any ']' restarts the header there.
                    start_idx = count;
                    count += 1;
                    break;
                case ']':
                    if (start_idx != -1)
                    {
                        content_len = count - start_idx - 1;
                        // An empty [] is skipped.
                        if (content_len <= 0)
                        {
                            start_idx = -1;
                            count += 1;
                            continue;
                        }

                        byte[] str_byte = new byte[content_len];
                        try
                        {
                            Array.Copy(charArray, start_idx + 1, str_byte, 0, content_len);
                        }
                        catch
                        {
                            ret = (int)SPLIT_ERROR.HEADER_OUT_OF_INDEX;
                            // This break and the others inside the case leave only the switch; the
                            // ret check at the end of the loop body is what ends the scan.
                            break;
                        }

                        string str_tmp = System.Text.Encoding.UTF8.GetString(str_byte);
                        string[] arr_str = str_tmp.Split(':');

                        // Needs at least five colon-separated fields; extra fields are ignored,
                        // and fewer give FORMAT_ERR.
                        if (arr_str.Length >= 5)
                        {
                            DataTableBrief brief = new DataTableBrief();
                            try
                            {
                                brief.m_table_name = arr_str[0];
                                brief.m_md5 = arr_str[1];
                                brief.m_timestamp = long.Parse(arr_str[2]);
                                brief.m_en_flag = int.Parse(arr_str[3]);
                                brief.m_data_len = long.Parse(arr_str[4]);
                                brief.m_dom_type = 1;
                            }
                            catch (Exception e)
                            {
                                Debug.LogError("start_idx=" + start_idx + ", count=" + count + ", str_tmp=" + str_tmp);
                                Debug.LogError(e.ToString());
                                ret = (int)SPLIT_ERROR.FORMAT_ERR;
                                break;
                            }
                            
                            // Payload offsets count from the ']' at count: plain data starts 10
                            // bytes later and is data_len long, while encrypted data starts 11
                            // bytes later and is data_len - 2 long. Example: a ']' at 20 with
                            // data_len 50 copies bytes 30 to 79 when plain and 31 to 78 when
                            // encrypted; either way scanning resumes at 80.
                            if (brief.m_en_flag == 1)
                            {
                                // The length is checked against the bytes left after the offset
                                // before allocating, so an oversized data_len gives
                                // DATA_OUT_OF_INDEX instead of an exception.
                                if (brief.m_data_len < 2 || brief.m_data_len - 2 > charArray.Length - (count + 11))
                                {
                                    ret = (int)SPLIT_ERROR.DATA_OUT_OF_INDEX;
                                    break;
                                }
                                brief.m_byte_data = new byte[brief.m_data_len - 2];
                                try
                                {
                                    Array.Copy(charArray, count + 11, brief.m_byte_data, 0, brief.m_data_len - 2);
                                }
                                catch
                                {
                                    ret = (int)SPLIT_ERROR.DATA_OUT_OF_INDEX;
                                    break;
                                }

                            }
                            else
                            {
                                if (brief.m_data_len < 0 || brief.m_data_len > charArray.Length - (count + 10))
                                {
                                    ret = (int)SPLIT_ERROR.DATA_OUT_OF_INDEX;
                                    break;
                                }
                                brief.m_byte_data = new byte[brief.m_data_len];
                                try
                                {
                                    Array.Copy(charArray, count + 10, brief.m_byte_data, 0, brief.m_data_len);
                                }
                                catch
                                {
                                    ret = (int)SPLIT_ERROR.DATA_OUT_OF_INDEX;
                                    break;
                                }
                            }

                            // Callers splitting an inner buffer pass the container's timestamp,
                            // which overrides the one in the header.
                            if (need_save)
                            {
                                brief.m_timestamp = timestamp;
                            }

                            if (tables_dic.ContainsKey(brief.m_table_name))
                            {
                                tables_dic.Remove(brief.m_table_name);
                                tables_dic.Add(brief.m_table_name, brief);
                            }
                            else
                            {
                                tables_dic.Add(brief.m_table_name, brief);
                            }
                            key_list.Add(brief.m_table_name);

                            // Jumps past the payload using data_len, so bytes inside it are never
                            // read as headers.
                            count = count + 10 + brief.m_data_len;
                            start_idx = -1;
                        }
                        else
                        {
                            Debug.LogError("data header error:<" + str_tmp + ">, start_idx=" + start_idx + ", count=" + count + "");
                            string in_keys = string.Empty;
                            foreach (string item in key_list)
                            {
                                in_keys += item + ",";
                            }
                            Debug.LogError("correct add key list = " + in_keys);
                            ret = (int)SPLIT_ERROR.FORMAT_ERR;
                            break;
                        }
                    }
                    else
                    {
                        // A ']' with no open '[' is treated as an ordinary byte.
                        count += 1;
                    }
                    break;
                default:
                    {
                        count += 1;
                        break;
                    }
            }

            if (ret != (int)SPLIT_ERROR.NORMAL)
            {
                for (int i = 0; i < key_list.Count; i++)
                {
                    tables_dic.Remove(key_list[i]);
                }
                break;
            }
        }

        return ret;
    }

    /// <summary>
    /// Milliseconds as text; 0 until a request completes.
    /// </summary>
    public static string GetLastNetCost()
    {
        return m_last_request_cost.ToString();
    }

    /// <summary>
    /// Negative, which is how SendRequest tells these apart from a server ret_code.
    /// </summary>
    public enum DATA_ERROR : int
    {
        PARAM_NULL = -1,
        PARSE_NULL = -2,
        HEADER_NULL = -3,
        NO_RET_CODE = -4,
        NO_RET_TIME = -5,
        NO_DATD = -6
    }

    /// <summary>
    /// NORMAL is 0 and every failure is negative.
    /// </summary>
    public enum SPLIT_ERROR : int
    {
        NORMAL = 0,
        HEADER_OUT_OF_INDEX = -1,
        DATA_OUT_OF_INDEX = -2,
        FORMAT_ERR = -3
    }

    /// <summary>
    /// One table entry cut from a response; StringSplit fills name, md5, timestamp, en_flag,
    /// data_len, payload and m_dom_type and leaves the other fields at their defaults.
    /// </summary>
    public class DataTableBrief
    {
        public string m_table_name;
        public string m_md5;
        public long m_timestamp;
        public int m_en_flag;
        public long m_data_len;
        public byte[] m_byte_data;

        public long m_seq_num;
        public int m_update_type;
        public int m_dom_type;
        public bool m_is_bin_json;

        public int m_uid;
        public int m_sid;
    }
}
