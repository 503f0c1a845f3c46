/*
 * Keeps the socket alive and resyncs data after a reconnect. Init hooks the status and
 * request-completion callbacks: they reset the heartbeat timer and flag a sync. Once connected and
 * logged in, Update queues a refreshing login_get when a sync is flagged. It also queues a
 * response-less heart_beat whenever the interval has passed since the last counted request.
 */
using UnityEngine;

/// <summary>
/// 维持连接结果
/// </summary>
public class NetSocketHeartbeat : MonoBehaviour
{
	private static float m_interval;
	private static float m_last_send_time;
	private static bool m_need_sync_data;

	public void Init( float interval )
    {
		m_interval = interval;
		NetSocket.SetNetStatusEventCallback( NetStatusEventCallback );
		NetSocketProtocol.SetRequestReceiveCallback( RequestReceiveCallback );
    }

	private static void RequestReceiveCallback( NetReq nr )
	{
		if( nr.m_service_type == (int)SERVICE_TYPE.CLIENT_REQ_CONNECT ||
		   	nr.m_service_type == (int)SERVICE_TYPE.CLIENT_REQ_PLAY_STORY ||
		   	nr.m_service_type == (int)SERVICE_TYPE.CLIENT_REQ_BEAT ||
		   	nr.m_service_type == (int)SERVICE_TYPE.CLIENT_REQ_CREATE_ROLE )
		{
			// A completed connect, story, beat or create-role request counts as traffic and pushes
			// the next heartbeat back by a full interval.
			m_last_send_time = Time.realtimeSinceStartup;
		}
	}

	private static void NetStatusEventCallback( int status )
	{
		if( status == (int)NetWorkState.CONNECTED )
		{
			m_last_send_time = 0.0f;

			//断线重连，需要同步的数据
			if( BinDatabase.LoginOver )
			{
				m_need_sync_data = true;
			}
		}
	}

	private void Update()
	{
		if( !NetSocket.IsConnected ( ) ) //连接成功之前和连接成功之后
		{
			return;
		}

		if( !BinDatabase.LoginOver || BinDatabase.UserId == 0)
		{
			return;
		}
		
		if( m_need_sync_data && !UtilUserData.IsNewhandGuiding() )
		{
			m_need_sync_data = false;

			NetReq nr = new NetReq( Const.s_server_url, "login_get", 0 );
			nr.m_refresh_type = 1;
			NetSocketProtocol.AddRequest( nr );
		}

		// With a 20 s interval and the last send at 100.0, a frame at 119.9 returns here and one
		// at 120.0 sends.
		if( Time.realtimeSinceStartup - m_last_send_time < m_interval )
		{
			return;
		}

		m_last_send_time = Time.realtimeSinceStartup;

		NetReq nr2 = new NetReq( Const.s_server_url, "heart_beat", 99 );
		nr2.m_need_response = false;
		NetSocketProtocol.AddRequest( nr2 );
	}
}
