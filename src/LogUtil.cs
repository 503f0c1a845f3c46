/*
 * Sends a text line to the server as an operate_log request with a 15-second timeout. It also
 * prints the line as an error when running in the macOS editor.
 */
using UnityEngine;

public class LogUtil
{
    public static void OperateLog(string log_content)
    {
        NetReq e = new NetReq(Const.s_server_url, "operate_log", (int)NetSocketProtocol.DBCommand.OPERATE_LOG);
        e.m_time_out = 15f;
        e.AddParam("key0", log_content);
        NetSocketProtocol.AddRequest(e);

        if (Application.platform == RuntimePlatform.OSXEditor)
        {
            Debug.LogError(log_content);
        }
    }
}
