/*
 * Describes one server request and builds its GET URL. The constructor gives the request the next
 * sequence number and picks a service type and socket flag from the configured host it targets.
 * AddParam and SetCustomParam collect extra query values. ToUrl appends request= to the host,
 * followed by one &key=value string built from device, custom, screen-and-hardware, base and added
 * parameters; that string is encrypted first when Const.WITH_ENCRYPT is set. SetLastNetCost stores
 * the last round-trip time in milliseconds, and every later URL reports it as reqcost.
 */
using UnityEngine;
using System.Collections;
using System.Text;
using System.Collections.Generic;
using System.Globalization;
using client_netio_protocol;
using Debugger;

public class NetReq
{
    public string m_host;
    public string m_command;
    public int m_request_type;
    public bool m_can_abandon;
    public bool m_abandon_other;
    public bool m_abandon_by_commond;
    public string m_url;
    public bool m_sync;
    /// <summary>
    /// Seconds from AddRequest until NetHttpProtocol times the request out.
    /// </summary>
    public float m_time_out = 15.0f;
    public bool m_is_time_out;
    public int m_err_code;
    public float m_time_cost;
    public int m_seq_num;
    public float m_begin_time;
    /// <summary>
    /// Counter shared by all requests, used to assign m_seq_num.
    /// </summary>
    private static int m_static_seq_num = 0;
    private static long m_last_req_time_cost = 0;
    public bool m_need_response = true;

    public int m_refresh_type;
    public int m_is_login;

    /// <summary>
    /// Seconds after m_begin_time before a received response may be processed; -1 allows it at
    /// once.
    /// </summary>
    public float m_wait_time = -1;
    public bool m_can_process_pkg = true;
    private Hashtable m_params = null;

    //status
    public int m_status = 0;
    /// <summary>
    /// Set together with m_status FINISH on completion or time-out, so callers can poll it.
    /// </summary>
    public bool isDone = false;

    /// <summary>
    /// Tables from the response, filled by NetHttpProtocol's receive callback.
    /// </summary>
    public List<TableDataNode> m_table_data_list;
    public List<ClientResponse> m_socket_response_list;

    //http
    private static StringBuilder m_url_builder = new StringBuilder(Const.GET_PARAM_LENGTH);
    private static StringBuilder m_encry_builder = new StringBuilder(Const.GET_PARAM_LENGTH);
    
    //socket
    public int m_service_type = (int)SERVICES_TYPE.Client_Main;//default services_type
    public bool m_is_socket = false;
    private string m_custom_param = string.Empty;
    public int m_uid;
    public int m_ksid;
    public int m_sid = -1;
    public int m_msid = -1;   //cross host server
    public int m_aid;
    public int m_scene;
    public int m_pos;
    public int m_cid;
    public int m_clv;
    public long m_login_time;
    public int m_cur_page;

    public NetReq(string host, string command, int request_type = 0)
    {
        m_host = host;
        m_command = command;
        m_request_type = request_type;
        m_params = new Hashtable();
        m_static_seq_num++;

        // Sequence numbers run from 1 to 10000000 and then wrap to 0. Example: a counter at
        // 10000000 becomes 10000001, is reset, and the request gets 0.
        if (m_static_seq_num > 10000000)
        {
            m_static_seq_num = 0;
        }
        m_seq_num = m_static_seq_num;

        m_service_type = (int)client_netio_protocol.SERVICES_TYPE.Client_Main;

        // The host is matched by string equality against the Const URLs; a host matching none
        // keeps Client_Main with m_is_socket false.
        if (host == Const.s_server_url)
        {
            m_is_socket = true;
            if (command == "guide_finish")//新手引导完成http重新上传
            {
                m_service_type = (int)client_netio_protocol.SERVICES_TYPE.Http_GM;
            }
            else if (command == "heart_beat")
            {
                m_service_type = (int)client_netio_protocol.SERVICES_TYPE.Connection_BeginSocket;
            }
            else if(command == "login_get" && BinDatabase.UserId == 0)//首次登录是http
            {
                m_service_type = (int)client_netio_protocol.SERVICES_TYPE.Http_GM;
            }
			else if(command == "operate_log" && BinDatabase.UserId == 0)//首次登录是http
            {
				m_service_type = (int)client_netio_protocol.SERVICES_TYPE.Http_GM;
            }
        }
        else if (host == Const.m_rank_url)
        {
            m_is_socket = true;
            m_service_type = (int)client_netio_protocol.SERVICES_TYPE.Http_Rank;
        }
        else if (host == Const.s_chat_url)
        {
            m_is_socket = true;
            m_service_type = (int)client_netio_protocol.SERVICES_TYPE.Http_Chat;
        }
        else if (host == Const.s_static_url)
        {
            m_service_type = (int)client_netio_protocol.SERVICES_TYPE.HTTP_RESOURCE;
            m_is_socket = true;
        }
        else if(host == Const.s_iap_url)
        {
            m_is_socket = true;
        }
    }

    /// <summary>
    /// Replaces any earlier value stored under the same key.
    /// </summary>
    public void AddParam(string k, string v)
    {
        if (m_params.ContainsKey(k))
        {
            m_params.Remove(k);
        }
        m_params.Add(k, v);
    }

    public object GetParam(string k)
    {
        if (m_params.ContainsKey(k))
        {
            return m_params[k];
        }

        return null;
    }

    public void SetCustomParam(string param)
    {
        m_custom_param = param;
    }

    public string ToUrl()
    {
        m_url_builder.Length = 0;
        m_url_builder.Append(m_host);
        // A '?' is added only when the host does not already end with one.
        if (m_url_builder[m_url_builder.Length - 1] != '?')
        {
            m_url_builder.Append('?');
        }
        m_url_builder.Append("request=");

        m_encry_builder.Length = 0;
        // Every fragment begins with '&', so the string after request= starts with '&'. Only
        // values from AddParam go through EscapeURL; the other fragments are appended unescaped.
        AddDeviceParam(m_encry_builder);
        AddCustomParam(m_encry_builder);
        AddAndroidParam(m_encry_builder);
        AddBaseParam(m_encry_builder);

        foreach (DictionaryEntry item in m_params)
        {
            m_encry_builder.Append('&');
            m_encry_builder.Append(item.Key);
            m_encry_builder.Append('=');
            // A null value is logged and, because Convert.ToString gives an empty string for null,
            // appended as an empty value.
            if (item.Value == null)
            {
                Debug.LogError("!!!!!!!!!!!!!!!!!!!!command:" + m_command + "  key:" + item.Key);
                BuglyAgent.PrintLog(LogSeverity.LogError, "command:" + m_command + "  key:" + item.Key);
            }
            m_encry_builder.Append(WWW.EscapeURL(System.Convert.ToString(item.Value)));
        }

        if (Const.WITH_ENCRYPT)
        {
            string before_encry = m_encry_builder.ToString();
            Debuger.LogWarning("[MdNetParam ToUrl]:" + m_command + ":" + Time.realtimeSinceStartup + " \n" + before_encry);
            string res = string.Empty;
           	// With encryption on, the whole parameter string is replaced by the encrypted result.
           	ExternalLib.EncryptUrl(before_encry, ref res);
            LYUtil.BuglyLog("net request:"+m_command+":"+res);
            m_url_builder.Append(res);
        }
        else
        {
            m_url_builder.Append(m_encry_builder);
        }

        string url = m_url_builder.ToString();

        return url;
    }

    private void AddDeviceParam(StringBuilder builder)
    {
        builder.Append("&vs=");
        builder.Append(Const.CLIENT_VERSION.ToString("0.0", CultureInfo.InvariantCulture));
        builder.Append("&sy=");
        builder.Append(Util.GetOS());
        builder.Append("&dt=");
        builder.Append(Util.GetDevice());
        builder.Append("&did=");
        builder.Append(Util.GetDeviceId());
        builder.Append("&pid=");
        builder.Append(Const.APP_ID);
        builder.Append("&idfa=");
        builder.Append(Util.GetAdvertiseId());
        builder.Append("&platform=");
        builder.Append(Util.GetPlatform());
    }

    private void AddCustomParam(StringBuilder builder)
    {
        builder.Append("&uid=");
        builder.Append(BinDatabase.UserId);
        builder.Append("&sid=");
        // A per-request m_sid overrides the stored server id; -1 means BinDatabase.ServerId is
        // used.
        builder.Append(m_sid != -1 ? m_sid : BinDatabase.ServerId);
        builder.Append("&pg=");
        builder.Append(m_cur_page);
        builder.Append("&rtype=");
        builder.Append(m_refresh_type);
        builder.Append("&ksid=");
        builder.Append(m_ksid);
        builder.Append("&rid=");
        builder.Append(AccountUtil.AccountRid);
        	
		builder.Append("&cidx=");
		builder.Append("0");
        builder.Append("&aid=");
        builder.Append(m_aid);
        builder.Append("&npc=");
        builder.Append("0");

        // Appended as is, so the custom string needs its own leading '&' to avoid running into the
        // npc value.
        builder.Append(m_custom_param);
    }

    private void AddAndroidParam(StringBuilder builder)
    {
        // The value is height x width, then graphics memory, processor count, system memory and
        // processor frequency, joined by '_'; for example 1080x1920_2048_8_4096_2400.
        builder.Append("&android_params=");
        builder.Append(string.Empty + Screen.currentResolution.height);
        builder.Append("x" + Screen.currentResolution.width);
        builder.Append("_" + SystemInfo.graphicsMemorySize);
        builder.Append("_" + SystemInfo.processorCount);
        builder.Append("_" + SystemInfo.systemMemorySize);
        builder.Append("_" + SystemInfo.processorFrequency);	
    }

    private void AddBaseParam(StringBuilder builder)
    {
        builder.Append("&reqno=");
        // reqno and sn both carry m_seq_num.
        builder.Append(m_seq_num);
        builder.Append("&lg=");
        builder.Append(m_is_login);
        builder.Append("&sn=");
        builder.Append(m_seq_num);
        builder.Append("&pp=");
        builder.Append(Const.MAIL_NUM_PER_PAGE);
        builder.Append("&time=");
        builder.Append(TimerManager.GameTime());
        builder.Append("&bs=");
        builder.Append(Const.CLIENT_VERSION.ToString("0.0", CultureInfo.InvariantCulture));
        builder.Append("&lang=");
        builder.Append(ConfigUtil.GetIntField(ConfigType.LanguageId));
        builder.Append("&sbox=");//0 formal, 1 sand box
        builder.Append(0);
        builder.Append("&reqcost=");
        // Milliseconds taken by the last completed request, as stored by SetLastNetCost.
        builder.Append(GetLastNetCost());
        builder.Append("&syslang=" + Application.systemLanguage);
        builder.Append("&ad_version=" + Const.CLIENT_AD_VERSION);
        builder.Append("&command=");
        builder.Append(m_command);

        builder.Append("&meta_ver=" + SvrMetaManager.MetaVersion);
        builder.Append("&kochava_did=" + KochavaUtil.GetKochavaDid());
    }

    public static long GetLastNetCost()
    {
        return m_last_req_time_cost;
    }

    public static void SetLastNetCost(float cost)
    {
        // Converts seconds to whole milliseconds, truncating: 0.2346 becomes 234.
        m_last_req_time_cost = (long)(cost * 1000);
    }

    /// <summary>
    /// One table name and its raw bytes as cut from a response; NetHttpProtocol passes these to
    /// BinDatabase.AddTable.
    /// </summary>
    public struct TableDataNode
    {
        public string m_table_name;
        public byte[] m_data;
    }
}
