/// <summary>
/// Registers a listener for the system operate-log action and forwards the hashtable's
/// "log_content" string to LogUtil.OperateLog.
/// </summary>
public class LogUtilCtl
{
	public static void Init()
	{
		MsgManager.AddListener( MsgHelper.Action( "system", "action_send_operate_log" ), new Callback<System.Collections.Hashtable>( action_send_operate_log ) );
	}
	
	public static void action_send_operate_log( System.Collections.Hashtable hash_param )
	{
		string log_content = (string)hash_param["log_content"];
		
		LogUtil.OperateLog( log_content );
	}
}
