/*
 * Each frame this flushes queued packages and pops one received package. When a reconnect is
 * flagged and the user is logged in, it calls Connect again at most once per three seconds.
 */
using UnityEngine;

public class NetSocketHelper : MonoBehaviour
{
	private float m_last_reconnect_time = 0.0f;
	private void Update ()
	{
		NetSocket.SendPackage();
		NetSocket.ReceivePackage();

        if (NetSocket.needReconnect && BinDatabase.LoginOver && BinDatabase.UserId != 0 && Time.realtimeSinceStartup - m_last_reconnect_time > 3.0f)
		{
			Debuger.LogError( "[NetSocketHelper] reconnect!!" );
			m_last_reconnect_time = Time.realtimeSinceStartup;

			NetSocket.Connect();
		}
	}
}
