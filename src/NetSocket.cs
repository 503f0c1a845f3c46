/// <summary>
/// 网络的层定义请参考
/// [Net]网络分层 Net、NetSocket、NetSocketProtocol、NetSocketItem
/// </summary>

using System.Collections.Generic;
using Wing;
using Pomelo.DotNetClient;

public class NetSocket
{
	///网络收发及重连助手
	public static NetSocketHelper m_netHelper;

	///备用服务器地址，
	public static List<string> m_bak_host_list = new List<string>();
	public static List<int> m_bak_port_list = new List<int>();
	private static int s_cur_bak_idx = 0;

	///网络状态
	private static NetWorkState m_net_state = NetWorkState.CLOSED;

	///收包的回调
	private static Callback<int, Package> m_receive_call_back = null;

	///客户端网络对象,执行具体的网络处理
	private static AsynchronousClient m_async_client = null;

	///需要发送的对象管理
	private static Dictionary<int, Package> m_send_dic = new Dictionary<int, Package>();
	private static List<Package>            m_receive_list = new List<Package>();

	/// <summary>
	/// Set by NetworkChanged on CLOSED, ERROR, DISCONNECTED or TIMEOUT and by request timeouts
	/// through needReconnect; NetSocketHelper polls it to retry Connect.
	/// </summary>
	public static bool m_need_reconnect = false;
	
	//socket连上后是否需要同步数据
	public static bool m_need_sync_data = false;

	//服务器地址,端口
	private static string m_host = string.Empty;
	private static int m_port = 9090;

	//网络情况的回调
	public static Callback<int> m_net_callback = null;

	/// <summary>
	/// 当连接到网络的时候回调
	/// </summary>
	public static Callback m_connect_event = null;

	/// <summary>
	/// 网络初始化
	/// </summary>
	public static void Init ()
	{
		m_async_client = AsynchronousClient.Instance();
		m_async_client.ClearAllPackage();
		// Registers NetworkChanged as the client's state callback, so every later state report
		// passes through it.
		m_async_client.Init( m_host, m_port, NetworkChanged );

		//添加网络监测助手
		m_netHelper = Manager.GetManagerObj().AddComponent<NetSocketHelper>();
	}


	/// <summary>
	/// 连接服务器
	/// </summary>
	public static void Connect (string host = "", int port = 0)
	{
		// Only CONNECTING blocks the call; CONNECTED, CLOSED or ERROR all go on to a fresh
		// connection attempt.
		if( m_net_state == NetWorkState.CONNECTING )
		{
			Debuger.LogError( "[NetSocket]No need connect, cur state is: " + m_net_state );
			return;
		}

		// Runs before the reconnect, so the protocol layer's NetConnectCallback can fail and drop
		// the requests tied to the old connection.
		if( m_connect_event != null )
		{
			m_connect_event();
		}

		// Host and port are both overwritten when either argument differs from its default; with
		// no arguments the previous endpoint is reused, as the retry in NetSocketHelper does.
		if( host != string.Empty || port != 0 )
		{
			m_host = host;
			m_port = port;
		}

		m_async_client.Init( m_host, m_port, NetworkChanged );
		Debuger.Log( "[NetSocket]: start connect: " + m_host + ":" + m_port );
        LogManager.CBLog("[NetSocket]: start connect: " + m_host + ":" + m_port);
		UDPSender.sendMessage( "[Socket]: start connect: " + m_host + ":" + m_port );

		// Unsent packages are dropped and the state is forced to CLOSED before Reconnect, so the
		// new connection starts from an empty send queue.
		ClearPackage();
		m_net_state = NetWorkState.CLOSED;
		m_async_client.Reconnect();
	}

	/// <summary>
	/// 断开连接
	/// </summary>
	public static void DisConnect ()
	{
		m_async_client.Disconnect();
		// Reported directly instead of waiting for the client, so listeners get CLOSED and
		// m_need_reconnect becomes true, which lets NetSocketHelper reconnect once logged in.
		NetworkChanged( NetWorkState.CLOSED );
	}

	/// <summary>
	/// 网络的状态改变函数
	/// </summary>
	public static void SetNetStatusEventCallback( Callback<int> callback )
	{
		// Single slot: a later call replaces the listener, as NetSocketHeartbeat.Init does.
		m_net_callback = callback;
	}

	public static void SetNetConnectEventCallback( Callback callback )
	{
		m_connect_event = callback;
	}

	/// <summary>
	/// 收包的回调
	/// </summary>
	public static void SetPackageReceiveCallback( Callback<int, Package> fin_cb )
	{
		m_receive_call_back = fin_cb;
	}

	/// <summary>
	/// 添加发包
	/// </summary>
	public static void AddPackage( int seq, Package pkg )
	{
		m_send_dic.Add( seq, pkg );
	}

	/// <summary>
	/// 删除发包
	/// </summary>
	public static void RemovePackage( int seq )
	{
		if( m_send_dic.ContainsKey( seq ) )
		{
			m_send_dic.Remove( seq );
		}
	}

	/// <summary>
	/// 清除发包
	/// </summary>
	public static void ClearPackage()
	{
		m_send_dic.Clear();
	}

	/// <summary>
	/// 发包
	/// </summary>
	public static void SendPackage ()
	{
		// Each pending package goes to the client once; the dictionary is cleared afterwards, so a
		// package added later waits for the next call.
		foreach( var kv in  m_send_dic )
		{
			m_async_client.AddSendPackage( kv.Value );
		}

		ClearPackage();
	}

	/// <summary>
	/// 收包
	/// </summary>
	public static void ReceivePackage ()
	{
		// At most one package is popped per call, so with one call per frame a backlog drains one
		// package per frame; the first response's seq is passed as the key.
		Package pkg = m_async_client.PopReceivePackage();
		if( pkg != null )
		{
			m_receive_call_back( (int)pkg.m_response_list[0].seq, pkg );
		}
	}

	#region 侦听网络
	/// <summary>
	/// 检测是否连接
	/// </summary>
	public static bool IsConnected()
	{
		return m_net_state == NetWorkState.CONNECTED;
	}

	public static bool needReconnect
	{
		get
		{
			return m_need_reconnect;
		}
		set
		{
			m_need_reconnect = value;
		}
	}

	/// <summary>
	/// 网络状态改变的回调
	/// </summary>
	private static void NetworkChanged ( NetWorkState state )
	{
		UnityEngine.Debug.LogError("[NetSocket]State change:" + state);
		m_net_state = state;


		// CONNECTING and CONNECTED clear the reconnect flag and the failure states set it; any
		// other state leaves it unchanged.
		if( state == NetWorkState.CONNECTING)
		{
			m_need_reconnect = false;
		}
		else if( state == NetWorkState.CONNECTED )
		{
			m_need_reconnect = false;
			m_need_sync_data = true;
		}
		else if( state == NetWorkState.CLOSED || state == NetWorkState.ERROR || state == NetWorkState.DISCONNECTED )
		{
			m_need_reconnect = true;
		}
		else if (state == NetWorkState.TIMEOUT)
		{
			m_need_reconnect = true;
		}
		
		if(m_need_reconnect)//需要重新连接的情况
		{
			SetBakServerEndPoint();
		}

		if( m_net_callback != null )
		{
			m_net_callback( (int)state );
		}
	}

	private static void SetBakServerEndPoint()
	{
		Debuger.LogError("[NetSocket] set bak server end point");
	}



	#endregion

}
