/// <summary>
/// The server's asset meta: {pkg:{<name>:{md5,size,op_md5}}, url, url_bak, version, base_version,
/// reload_flag}, read by AssetUpdateManager.LoadMeta. It arrives as the JSON server table
/// "svr_meta" (through BinDatabase/Database, like "account_user_node"); every request sends
/// MetaVersion (NetReq "&meta_ver="), which starts from the saved setting (default
/// Const.META_VERSION) and moves on when AssetUpdateManager.UpdatePkgVersion saves a new one.
/// </summary>
public class SvrMetaManager
{
    public const string META_TABLE_NAME = "svr_meta";

    static string s_meta_version = Const.META_VERSION;
    static JSONObject s_meta_data = new JSONObject(JSONObject.Type.OBJECT);
    static long s_meta_seq = 0;

    public static void Init()
    {
        s_meta_version = ConfigUtil.GetStringField(ConfigType.MetaVersion);
        s_meta_data = new JSONObject(JSONObject.Type.OBJECT);
        s_meta_seq = 0;
    }

    /// <summary>
    /// The newest meta table received; an empty object until one arrives.
    /// </summary>
    public static JSONObject GetMetaData()
    {
        TableItem tb = Database.GetTable(META_TABLE_NAME);
        if (tb != null && tb.m_data != null && tb.m_data_seq != s_meta_seq)
        {
            s_meta_data = new JSONObject(tb.m_data, false);
            s_meta_seq = tb.m_data_seq;
        }
        return s_meta_data;
    }

    public static string MetaVersion
    {
        get { return s_meta_version; }
        set { s_meta_version = value; }
    }
}
