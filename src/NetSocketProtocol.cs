/*
 * Turns NetReq requests into socket packages and matches the responses back to them. AddRequest
 * puts each request into a per-type NetReqQueue and, when it needs a response, into m_session_hash
 * under its seq number. Each frame NetSocketProtocolHelper sends one ready request per queue,
 * marks requests whose wait time has passed, then applies received responses to BinDatabase and
 * times out overdue ones. NetSocket hands packets to ReceivePkgCallback. Init must run first to
 * register that callback and the connect callback, which fails every pending request when a new
 * connection starts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Pomelo.DotNetClient;
using client_netio_protocol;

public class NetSocketProtocol : MonoBehaviour
{
	public enum REQUEST_STATUS
	{
		WAIT_SEND = 0,
		SENT      = 1,
		TIMEOUT   = 2,
		RECEIVED  = 3,
		FINISH    = 4,
	}

	// Request type of the operate log (its own send queue; fixed types 0, 16, 99 are taken).
	public enum DBCommand { OPERATE_LOG = 98 }

	/// <summary>
	/// Error code stamped on requests that are abandoned, refused by their queue or timed out.
	/// </summary>
	private const int NET_ERR = 10000;
	private static NetSocketProtocolHelper m_netHelper;
    private static NetSocketHeartbeat m_heartbeat;
	/// <summary>
	/// One queue per request type; its response setting comes from the first request of that type,
	/// because the queue is built only then.
	/// </summary>
	private static Dictionary<int, NetReqQueue> m_type_to_queue_hash = new Dictionary<int, NetReqQueue>();

	///已经发送等待返回的请求, seq_num => NetReq
	private static Dictionary<int, NetReq> m_session_hash = new Dictionary<int, NetReq>();

	///收到消息
	private static Callback<NetReq> m_request_receive_callback = null;

	/// <summary>
	/// 设置收包的回调,模块侦听此回调,以获取发包反馈
	/// </summary>
	public static void Init()
	{
		SetAllReqTimeOut();
		ClearRequest();

		NetSocket.SetPackageReceiveCallback( ReceivePkgCallback );
		NetSocket.SetNetConnectEventCallback(NetConnectCallback);

		if( m_netHelper == null )
		{
			m_netHelper = Manager.GetManagerObj().AddComponent<NetSocketProtocolHelper>();
		}

		if( m_heartbeat == null )
		{
			m_heartbeat = Manager.GetManagerObj().AddComponent<NetSocketHeartbeat>();
		}

        m_heartbeat.Init(20.0f);//如果协议不停返回，就不能发心跳包
	}

	/// <summary>
	/// 添加请求
	/// </summary>
	public static void AddRequest( NetReq np )
	{
		// The request is tracked before it is queued, so one that its queue refuses or clears can
		// still be finished through RemoveRequest.
		SetSession( np );
		bool add = true;
		int type = np.m_request_type;
		np.m_begin_time = Time.realtimeSinceStartup;
		// Stays false until HandleCanProcessReq sees m_wait_time pass, which holds back even an
		// early response.
		np.m_can_process_pkg = false;

		List<NetReq> removeList = new List<NetReq>();
		// Before adding, the queue discards requests by the new request's policy: all of them,
		// those with the same command, or only those marked abandonable.
		if( m_type_to_queue_hash.ContainsKey( type ) )
        {
			if( np.m_abandon_other )
			{
				removeList = m_type_to_queue_hash[type].ClearAllRequest();
			}
			else if( np.m_abandon_by_commond )
			{
				removeList = m_type_to_queue_hash[type].ClearAbandonRequestByCommand( np.m_command );
			}
			else
			{
				removeList = m_type_to_queue_hash[type].ClearCanAbandonRequest();
			}
			add = m_type_to_queue_hash[type].AddRequest( np );
			// A refused request, if tracked, is finished at once with NET_ERR like the discarded
			// ones.
			if( !add )
			{
				removeList.Add( np );
			}
		}
		else
		{
			NetReqQueue queue = new NetReqQueue( np.m_need_response );
			queue.AddRequest( np );
			m_type_to_queue_hash.Add( type, queue );
		}

		for( int i = 0; i < removeList.Count; ++i )
		{
			RemoveRequest( removeList[i].m_seq_num );
		}
	}

	/// <summary>
	/// 删除请求
	/// </summary>
	public static void RemoveRequest( int seq )
	{
		// Untracked sequence numbers are ignored, and this includes requests that need no
		// response.
		if( m_session_hash.ContainsKey( seq ) )
        {
			m_session_hash[seq].m_err_code = NET_ERR;
			m_session_hash[seq].m_status = (int)REQUEST_STATUS.FINISH;
			m_session_hash[seq].isDone = true;
			m_session_hash.Remove( seq );
		}
	}

	/// <summary>
	/// 清除请求
	/// </summary>
	public static void ClearRequest()
	{
		m_session_hash.Clear();
        m_type_to_queue_hash.Clear();
	}

	/// <summary>
	/// 设置请求的回调
	/// </summary>
	public static void SetRequestReceiveCallback( Callback<NetReq> callback )
	{
		m_request_receive_callback = callback;
	}

	/// <summary>
    /// 检查发包是否返回了
	/// </summary>
	public static bool HasRequestFinish( int seq )
	{
		bool ret = true;
		// An unknown seq counts as finished: a request already removed after processing, or one
		// never tracked, returns true.
		if( m_session_hash.ContainsKey( seq ) && ( m_session_hash[seq].m_status != (int)REQUEST_STATUS.FINISH ) )
		{
			ret = false;
		}

		return ret;
	}

	/// <summary>
	/// 发包逻辑
	/// </summary>
	public static void HandleRequestStatus()
	{
		// Responses are handled before timeouts, so a request answered in the frame its deadline
		// passes becomes FINISH and the timeout pass skips it.
		HandleReceivePkg();
		ProcessReqTimeOut();
	}


	/// <summary>
	/// 收包逻辑
	/// </summary>
	private static void HandleReceivePkg()
	{
		List<NetReq> removeList = new List<NetReq>();
		List<string> tableList = new List<string>();

        foreach (KeyValuePair<int, NetReq> kv in m_session_hash)
		{
			NetReq nr = kv.Value;
			// RECEIVED alone is not enough; the wait time must also have passed.
			if( nr.m_status == (int)REQUEST_STATUS.RECEIVED && nr.m_can_process_pkg )
			{
				int err_code = nr.m_err_code;
				int fresh_code = nr.m_socket_response_list[0].fresh_code;
				removeList.Add( nr );

				// A nonzero code with refresh code 1 still applies the tables; any other nonzero
				// code finishes the request without data and without the receive callback.
				if( err_code != 0 && fresh_code != 1 )
				{
					nr.m_status = (int)REQUEST_STATUS.FINISH;
					nr.isDone = true;

					SetCanRequest( nr );

					//[NetSocketProtocol]error 协议层的错误码和业务层的错误码是两回事
					Debuger.Log( "[NetSocketProtocol]error, ret code:" + err_code + ", refresh code:" + fresh_code + ", seq:" + nr.m_seq_num );
					continue;
				}

				//同步时间
				if( nr.m_service_type == (int)SERVICE_TYPE.CLIENT_REQ_CONNECT 
				                           || nr.m_service_type == (int)SERVICE_TYPE.CLIENT_REQ_CREATE_ROLE 
				                           || nr.m_service_type == (int)SERVICE_TYPE.CLIENT_REQ_LOGIN )
				{
					// Connect, create-role and login replies carry the ids and the server time,
					// and overwrite the stored values.
					BinDatabase.ServerId = nr.m_socket_response_list[0].sid;
					BinDatabase.UserId = (int)nr.m_socket_response_list[0].uid;

					BinDatabase.SetGameTime(nr.m_socket_response_list[0].game_time, nr.m_socket_response_list[0].cost_time);
					TimerManager.SetGameTime(nr.m_socket_response_list[0].game_time, nr.m_socket_response_list[0].cost_time);
				}

				for( int j = 0; j < nr.m_socket_response_list.Count; ++j )
				{
					ClientResponse cr = nr.m_socket_response_list[j];

					for( int k = 0; k < cr.table_dom_data.Count; ++k )
					{
						TableDomData tdd = cr.table_dom_data[k];
						BinDatabase.AddTable( tdd.table_name, tdd.updt_type, tdd.dom_data );
						tableList.Add( tdd.table_name );
					}
				}

				nr.m_status = (int)REQUEST_STATUS.FINISH;
				nr.isDone = true;

				// Frees the type's queue so SendPkg can send its next request.
				SetCanRequest( nr );

				if( m_request_receive_callback != null )
				{
					// This runs inside the enumeration of m_session_hash, so the listener must not
					// add or remove tracked requests, or the enumeration throws.
					m_request_receive_callback(nr);
				}
			}
		}

		// Broadcasts go out after all requests are applied, one per table entry, so a table
		// updated twice is announced twice.
		for( int k = 0; k < tableList.Count; ++k )
		{
			MsgManager.Broadcast( MsgHelper.Action("data", "action_" + tableList[k] + "_update"), new Hashtable() );
		}

		// Removal is deferred because a Dictionary cannot change while it is being enumerated.
		for( int i = 0; i < removeList.Count; ++i )
		{
			m_session_hash.Remove( removeList[i].m_seq_num );
		}
	}

	private static void ReceivePkgCallback ( int seq, Package pkg )
	{
        // These types answer a sent request. The response list is attached to the tracked request
        // with the same seq and waits there for HandleReceivePkg; an unknown seq is dropped.
        if (pkg.m_response_list[0].service_type == (int)SERVICE_TYPE.CLIENT_NTF_KEEP_ALIVE
            || pkg.m_response_list[0].service_type == (int)SERVICE_TYPE.CLIENT_NTF_NET_UPDATE
            || pkg.m_response_list[0].service_type == (int)SERVICE_TYPE.CLIENT_NTF_BEGIN_DATA_UPDATE
            || pkg.m_response_list[0].service_type == (int)SERVICE_TYPE.CLIENT_NTF_END_DATA_UPDATE)
        {
			if( m_session_hash.ContainsKey((int)pkg.m_response_list[0].seq ) )
            {
				NetReq nr = m_session_hash[(int)pkg.m_response_list[0].seq ];
				nr.m_socket_response_list = pkg.m_response_list;
				nr.m_err_code = nr.m_socket_response_list[0].ret_code;
				nr.m_status = (int)REQUEST_STATUS.RECEIVED;
			}
		}
        else if (pkg.m_response_list[0].service_type == (int)SERVICE_TYPE.CLIENT_NTF_DB_UPDATED)
        {
			// Server pushes are applied straight to BinDatabase, without the per-table broadcast
			// that request replies get.
			BinDatabase.SetGameTime(pkg.m_response_list[0].game_time, pkg.m_response_list[0].cost_time);
			TimerManager.SetGameTime(pkg.m_response_list[0].game_time, pkg.m_response_list[0].cost_time);

			for( int j = 0; j < pkg.m_response_list.Count; ++j )
			{
				ClientResponse cr = pkg.m_response_list[j];
				for( int k = 0; k < cr.table_dom_data.Count; ++k )
				{
					TableDomData tdd = cr.table_dom_data[k];
					BinDatabase.AddTable( tdd.table_name, tdd.updt_type, tdd.dom_data );
				}
			}
        }
        else if (pkg.m_response_list[0].service_type == (int)SERVICE_TYPE.CLIENT_NTF_KICK_OUT)
		{
			// Kick-out and server reboot both queue a login_get; only the kick-out one sets
			// refresh type 1.
			NetReq nr = new NetReq( Const.s_server_url, "login_get", 0 );
			nr.m_refresh_type = 1;
			NetSocketProtocol.AddRequest( nr );
		}
		else if( pkg.m_response_list[0].service_type == (int)SERVICE_TYPE.CLIENT_NTF_SERVER_REBOOT )
		{
			NetReq nr = new NetReq( Const.s_server_url, "login_get", 0 );
			AddRequest( nr );
		}
		else
		{
			Debuger.LogError("[NetSocketProtocol]error service type:" + pkg.m_response_list[0].service_type);
		}
	}

	/// <summary>
	/// 处理请求超时
	/// </summary>
	public static void ProcessReqTimeOut()
	{
		List<NetReq> removeList = new List<NetReq>();
		bool need_reconnect = false;
		foreach( var kv in m_session_hash )
		{
			NetReq nr = kv.Value;
			float end_time = nr.m_begin_time + nr.m_time_out;
			// For example, a request with begin 50.0 and timeout 10 expires in the first frame
			// after 60.0.
			if(end_time < Time.realtimeSinceStartup && nr.m_status != (int)REQUEST_STATUS.FINISH )
			{
				SetReqTimeOut( nr );
				removeList.Add( nr );
				Debuger.LogError("[NetSocketProtocol]" + nr.m_command + " request timeout, now reconnect socket, seq:" + nr.m_seq_num);

				need_reconnect = true;
				// At most one request times out per call, and any single timeout flags the socket
				// for reconnect.
				break;
			}
		}

		if( need_reconnect )
		{
			NetSocket.needReconnect = need_reconnect;
		}

		for( int i = 0; i < removeList.Count; ++i )
		{
			m_session_hash.Remove( removeList[i].m_seq_num );
		}
	}


	/// <summary>
	/// 设置全部请求为超时
	/// </summary>
	private static void SetAllReqTimeOut()
	{
		foreach( var kv in m_session_hash )
		{
			// Marks every tracked request finished with NET_ERR and m_is_time_out; callers then
			// clear the tables, so no later response can reach these requests.
			SetReqTimeOut(kv.Value);
			Debuger.LogError("[NetSocketProtocol]Force Time out before reconnect, " + kv.Value.m_command + " request timeout, now reconnect socket, seq:" + kv.Value.m_seq_num);
		}
	}


	private static void SetReqTimeOut( NetReq param )
	{
		// Frees the queue slot first so the type can send again.
		SetCanRequest( param );

		param.m_status = (int)REQUEST_STATUS.FINISH;
		param.isDone = true;
		param.m_is_time_out = true;
		param.m_err_code = NET_ERR;
	}

	private static void NetConnectCallback()
	{
		SetAllReqTimeOut();
		ClearRequest();
	}

	/// <summary>
	/// 设置session
	/// </summary>
	private static int SetSession( NetReq param )
	{
		if( !param.m_need_response )
		{
			return -1;
		}

		// A reused seq replaces the earlier tracked request without finishing it.
		if( m_session_hash.ContainsKey( param.m_seq_num ) )
		{
			m_session_hash.Remove( param.m_seq_num );
		}

		m_session_hash.Add( param.m_seq_num, param );

		return 0;
	}

	/// <summary>
	/// 发包生产Package
	/// </summary>
	public static void SendPkg()
	{
		foreach( var kv in m_type_to_queue_hash )
		{
			// At most one request per queue per frame, and nothing is sent while disconnected, so
			// requests wait in their queues during a reconnect.
			if( kv.Value.CanRequest() && NetSocket.IsConnected() )
			{
				NetReq nr = kv.Value.GetRequest();
				NetSocket.AddPackage( nr.m_seq_num, new Package( nr ) );

				nr.m_status = (int)REQUEST_STATUS.SENT;
			}
		}
	}

	/// <summary>
	/// 请求处理完成
	/// </summary>
	public static void SetCanRequest( NetReq param )
	{
		int type = param.m_request_type;
		if( m_type_to_queue_hash.ContainsKey( type ) )
		{
			m_type_to_queue_hash[type].SetCanRequest();
		}
	}
	public static void HandleCanProcessReq()
	{
		float cur_time = Time.realtimeSinceStartup;
		foreach( var kv in m_session_hash )
		{
			NetReq nr = kv.Value;
			// With begin 10.0 and wait 0.5, a response arriving at 10.2 is held until the first
			// frame at or after 10.5.
			if( nr.m_begin_time + nr.m_wait_time <= cur_time)
			{
				nr.m_can_process_pkg = true;
			}
		}
	}
}

public class NetSocketProtocolHelper : MonoBehaviour
{
	private void Update ()
	{
		NetSocketProtocol.SendPkg();
		// Requests are marked processable before HandleRequestStatus runs, so one whose wait ends
		// in this frame is handled in the same frame.
		NetSocketProtocol.HandleCanProcessReq();
		NetSocketProtocol.HandleRequestStatus();
	}
}
