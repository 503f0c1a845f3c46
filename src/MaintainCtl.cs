/*
 * Drives the maintenance window: Init subscribes OpMaintainUpdate, which outside the game opens
 * the window when the model status is 2 or 3. action_open hands MaintainModel's entry to the view
 * under "maintain" and, for status 2, polls through CheckMaintainOver until the status changes.
 */
using System.Collections;

/// <summary>
/// 游戏维护Ctl
/// </summary>
public class MaintainCtl : WindowBaseCtl
{
	public static void Init()
    {
        MsgManager.AddListener(MsgHelper.Action("data", "action_op_new_maintain_update"), new Callback<System.Collections.Hashtable>(OpMaintainUpdate));
    }

	public override IEnumerator action_open( System.Collections.Hashtable hash_param )
	{
		// Adds "close_sound" only if absent, mutating the caller's hashtable.
		if ( !hash_param.Contains( "close_sound" ) )
		{
			hash_param.Add( "close_sound", true );
		}

		yield return StartCoroutine( base.action_open( hash_param ) );

		if ( !gameObject.activeSelf )
		{
			gameObject.SetActive( true );
		}

		// Cancels any earlier polling, so reopening the window does not stack a second
		// InvokeRepeating.
		CancelInvoke( "CheckMaintainOver" );

		MaintainInfo maintain = MaintainModel.GetMaintain();
		if ( maintain.m_status == 2 )//强制更新，需要轮询检查服务器维护状态，直到完成
        {
			// The first check runs after 5 seconds, then every 10.
			InvokeRepeating( "CheckMaintainOver", 5, 10f);
		}

		//记录维护信息
		AddParam( hash_param, "maintain", maintain );

		RenderView( hash_param );
	}

    /// <summary>
    /// 维护通知
    /// </summary>
    private static void OpMaintainUpdate(System.Collections.Hashtable hash_param)
    {
        if (!Const.IS_IN_GAME)
        {
            MaintainInfo maintain = MaintainModel.GetMaintain();
            if (maintain.m_status == 3)
            {
                MsgManager.Broadcast(MsgHelper.Action("Maintain", "action_open"), new System.Collections.Hashtable());
            }

            // Statuses 1 and 4 do not open the window from here.
            if (maintain.m_status == 2)
            {
                MsgManager.Broadcast(MsgHelper.Action("Maintain", "action_open"), new System.Collections.Hashtable());
            }
        }
    }

	public override IEnumerator action_close( System.Collections.Hashtable hash_param )
	{
		RenderView( hash_param );
		yield break;
	}

	private IEnumerator action_ok_btn( System.Collections.Hashtable hash_param )
	{
		RenderView( hash_param );
		yield break;
	}

	/// <summary>
	/// 定时进行服务器检测
	/// </summary>
	void CheckMaintainOver()
	{
		// Closing the window stops the polling at the next tick.
		if ( !m_trans.gameObject.activeSelf )
		{
			CancelInvoke( "CheckMaintainOver" );
			return;
		}

		MaintainInfo maintain = MaintainModel.GetMaintain();
		if ( maintain.m_status != 2 )
		{
			// Any status other than 2 ends the wait by reloading the UI.
			LYUI.Reload();
		}
		else
		{
			// The request is not awaited; the next tick, 10 seconds later, reads MaintainModel
			// again.
			RefreshUpdate();
		}
	}

	/// <summary>
    /// 刷新维护信息
    /// </summary>
    private static void RefreshUpdate()
    {
        NetReq req = new NetReq(Const.s_static_url, "getdata", 16);
        req.AddParam("key0", "new_maintain");
        // AccountEmail is string.Empty when no account is stored.
        req.AddParam("key1", AccountUtil.AccountEmail);
        NetSocketProtocol.AddRequest(req);
    }
}
