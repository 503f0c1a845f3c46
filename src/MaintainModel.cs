/// <summary>
/// Reads the maintenance state from the server table "op_new_maintain" (JSON object: status,
/// begin_time, end_time, app_url, maintain_info), refreshed with "data:action_op_new_maintain_update".
/// </summary>
public class MaintainModel
{
    static string s_table_name = "op_new_maintain";

    /// <summary>
    /// Without table data the status is 0 (MAINTAIN_STATUS.NORMAL).
    /// </summary>
    public static MaintainInfo GetMaintain()
    {
        MaintainInfo maintain = new MaintainInfo();
        TableItem tb = Database.GetTable(s_table_name);
        if (tb != null && tb.m_data != null)
        {
            JSONObject json = new JSONObject(tb.m_data, false);
            if (json["status"] != null) maintain.m_status = json["status"].n1;
            if (json["begin_time"] != null) maintain.m_begin_time = json["begin_time"].l;
            if (json["end_time"] != null) maintain.m_end_time = json["end_time"].l;
            if (json["app_url"] != null) maintain.m_app_url = json["app_url"].str;
            if (json["maintain_info"] != null) maintain.m_maintain_info = json["maintain_info"].str;
        }
        return maintain;
    }

    /// <summary>
    /// Maintenance is shown before login, so its labels come from the login text table
    /// (Config/doc_account, in the current language).
    /// </summary>
    public static string GetMaintainLabelById(string id)
    {
        return LoginModel.GetLoginAccountLabel(int.Parse(id));
    }
}
