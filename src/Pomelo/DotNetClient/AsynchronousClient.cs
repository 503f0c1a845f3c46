/*
 * A singleton TCP client that puts outgoing packages in a queue for a background send thread and
 * keeps selected incoming notifications in a queue for the caller to pop. Init stores the host,
 * the port and a state listener, drops any old socket and starts the send thread; Reconnect then
 * builds a fresh AsynchronousSocket and connects it. The socket passes decoded bytes to
 * ProcessMessage and state changes to NetWorkChanged, and that state decides whether the send
 * thread sends. Four locks guard the send queue, the receive queue, the socket with its state, and
 * decoding. Reconnect and Disconnect clear both queues, which drops anything not yet sent or
 * popped.
 */
using ICSharpCode.SharpZipLib.Zip;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Pomelo.DotNetClient {
    public class AsynchronousClient {
        private static AsynchronousClient g_async_instance;
        private AsynchronousClient()
        {
        }
        /// <summary>
        /// Creates the shared instance on the first call and returns the same one afterwards.
        /// </summary>
        public static AsynchronousClient Instance()
        {
            if (g_async_instance == null)
            {
                g_async_instance = new AsynchronousClient();
            }
            return g_async_instance;
        }

        private Action<NetWorkState> m_network_event;
        private Thread m_send_thread;
        private int m_port;

		private AsynchronousSocket m_async_socket;
        public NetWorkState m_network_state;
		private Object m_send_lock = new Object();
		private List<Package> m_send_pack_list = new List<Package>();
		private Object m_receive_lock = new Object();
		private List<Package> m_receive_pack_list = new List<Package>();
        private Object m_protocol_lock = new object();

        private string m_host = string.Empty;
        private uint m_req_id = 1;
        private ManualResetEvent m_timeout_event = new ManualResetEvent(false);
        private bool m_need_reconnect = true;

        private Object m_socket_lock = new Object();
        private int m_send_wait_timeoutMSec = 3000;

        /// <summary>
        /// Stores the connection settings and the listener, then closes any current socket and
        /// leaves the state CLOSED. It does not connect, so Reconnect must follow before anything
        /// is sent. The send thread starts only if none is alive, so repeated calls reuse it.
        /// </summary>
        public void Init(string host, int port, Action<NetWorkState> stat = null)
        {
            m_host = host;
            m_port = port;
            m_network_event = stat;

            lock (m_socket_lock)
            {
                m_network_state = NetWorkState.CLOSED;
                if (m_async_socket != null)
                {
                    m_async_socket.Dispose();
                    m_async_socket = null;
                }
            }

            if (m_send_thread == null || !m_send_thread.IsAlive)
            {
                Debuger.Log("[Socket] start thread!");
                m_send_thread = new Thread(SyncSendPackage);
                m_send_thread.Start();
            }
        }

		/// <summary>
		/// The send loop runs on its own thread until GameUtil.IsPlaying turns false. Each pass
		/// takes at most one package from the head of the queue and sends it only while the state
		/// is CONNECTED, then sleeps 10 ms. The queue therefore drains at about 100 packages a
		/// second at most and waits while disconnected. Holding m_socket_lock across the send stops
		/// Reconnect and Disconnect from disposing the socket mid-send.
		/// </summary>
		public void SyncSendPackage()
		{
			Debuger.Log ("[Socket] thread running!");
			while (true) {
                if (!GameUtil.IsPlaying)
                    break;
				try {
					lock (m_socket_lock) {
						if (m_network_state == NetWorkState.CONNECTED) {
							Package pkg = null;
							lock (m_send_lock) {
								if (m_send_pack_list.Count > 0) {
									Debuger.Log("[Socket] m_send_pack_list.Count > 0 !" + m_send_pack_list.Count);
									pkg = m_send_pack_list [0];
									m_send_pack_list.RemoveAt (0);
								}
							}
							
							if (pkg != null) {
								Debuger.Log("[Socket] sending request!");
								byte[] buffer = PackageProtocol.encode (pkg);
                                if (m_async_socket != null)
                                {
                                    m_async_socket.send(buffer);
                                }
								Debuger.Log("send suc, seq:" + pkg.m_request.seq);
							}
						}
					}
					Thread.Sleep (10);
				} catch (Exception e) {
					Debuger.Log("[Socket] send package thread error: " + e.Message);
				}
			}
            Debuger.Log("sending thread stop!!!");
		}

		#region 网络状态回调
        /// <summary>
        /// Drops both queues, disposes the old socket and connects a new one, all under
        /// m_socket_lock. Connect reports CONNECTING synchronously back into NetWorkChanged on this
        /// same thread; C# locks are reentrant, so that nested lock does not deadlock.
        /// </summary>
        public void Reconnect()
        { 
            Debuger.Log("[Socket]Reconnect!!!");
            lock (m_send_lock)
            {
                m_send_pack_list.Clear();
            }
            lock (m_receive_lock)
            {
                m_receive_pack_list.Clear();
            }

            lock (m_socket_lock)
            {
                m_network_state = NetWorkState.CLOSED;
                if (m_async_socket != null)
                {
                    m_async_socket.Dispose();
                    m_async_socket = null;
                }
                m_async_socket = new AsynchronousSocket();
                m_async_socket.Init(m_host, m_port, ProcessMessage, NetWorkChanged);
                m_async_socket.Connect();
            }
        }

        /// <summary>
        /// Works like Reconnect but opens no new socket; the send thread stays alive and idles
        /// because the state is CLOSED.
        /// </summary>
        public void Disconnect()
        {
            lock (m_send_lock)
            {
                m_send_pack_list.Clear();
            }
            lock (m_receive_lock)
            {
                m_receive_pack_list.Clear();
            }

            lock (m_socket_lock)
            {
                m_network_state = NetWorkState.CLOSED;
                if (m_async_socket != null)
                {
                    m_async_socket.Dispose();
                    m_async_socket = null;
                }
            }
        }
		#endregion


		#region 网络数据收发队列
        /// <summary>
        /// The socket calls this, often from its callback threads. The state is written under
        /// m_socket_lock, but the listener is called outside the lock, so it runs on whichever
        /// thread reported the change.
        /// </summary>
        public void NetWorkChanged(NetWorkState state)
        {
            Debuger.Log("[Socket] socket client NetWorkChanged!" + state);
            lock (m_socket_lock)
            {
                m_network_state = state;
            }
            if (m_network_event != null)
                m_network_event(state);
        }

        /// <summary>
        /// Decodes one complete package from the socket's receive path, with decoding serialized by
        /// m_protocol_lock. Only the first response's service type is checked. Type 2002 is
        /// dropped, the listed notification types are queued for PopReceivePackage, and any other
        /// valid type is discarded here.
        /// </summary>
        internal void ProcessMessage(byte[] bytes)
        {
            Debuger.Log("[Socket] socket client ProcessMessage!");

            lock (m_protocol_lock)
            {
                Package pkg = PackageProtocol.decode(bytes);
                if (pkg.m_is_valid_pkg)
                {
					if(pkg.m_response_list[0].service_type == 2002){
						return ;
					}else if(pkg.m_response_list[0].service_type == (int)SERVICE_TYPE.CLIENT_NTF_NET_UPDATE || pkg.m_response_list[0].service_type == (int)SERVICE_TYPE.CLIENT_NTF_BEGIN_DATA_UPDATE || pkg.m_response_list[0].service_type == (int)SERVICE_TYPE.CLIENT_NTF_END_DATA_UPDATE || pkg.m_response_list[0].service_type == (int)SERVICE_TYPE.CLIENT_NTF_KEEP_ALIVE)
                    {
                        AddReceivePackage(pkg);
                    }
                    else if (pkg.m_response_list[0].service_type == (int)SERVICE_TYPE.CLIENT_NTF_DB_UPDATED || pkg.m_response_list[0].service_type == (int)SERVICE_TYPE.CLIENT_NTF_SERVER_REBOOT || pkg.m_response_list[0].service_type == (int)SERVICE_TYPE.CLIENT_NTF_KICK_OUT)
                    {
                        AddReceivePackage(pkg);
                    }
                }
                else
                {
                    Debuger.Log("m_is_invalid_pkg!!!");
                }
            }
        }

        public void AddReceivePackage(Package pkg)
        {
            lock (m_receive_lock)
            {
                m_receive_pack_list.Add(pkg);
            }
        }

        public void AddSendPackage(Package pkg)
        {
            Debuger.Log("[Socket] socket client AddSendPackage!");
            lock (m_send_lock)
            {
                m_send_pack_list.Add(pkg);
            }
        }

        /// <summary>
        /// With the default -1 it pops the oldest queued package. Otherwise it removes the first
        /// package whose first response carries that seq. It returns null when nothing matches or
        /// the queue is empty.
        /// </summary>
        public Package PopReceivePackage(int seq_no = -1)
        {
            Package pkg = null;
            lock (m_receive_lock)
            {
                if (seq_no == -1)
                {
                    if (m_receive_pack_list.Count > 0)
                    {
                        pkg = m_receive_pack_list[0];
                        m_receive_pack_list.RemoveAt(0);
                        Debuger.Log("[Socket] socket client PopReceivePackage!");
                    }
                }
                else
                {
                    for (int i = 0; i < m_receive_pack_list.Count; i++)
                    {
                        if (m_receive_pack_list[i].m_response_list[0].seq == seq_no)
                        {
                            pkg = m_receive_pack_list[i];
                            m_receive_pack_list.RemoveAt(i);
                            Debuger.Log("[Socket] socket client PopReceivePackage!");
                            break;
                        }
                    }
                }
            }
            return pkg;
        }

        /// <summary>
        /// Empties both queues without touching the socket or its state.
        /// </summary>
        public void ClearAllPackage() 
        {
            lock (m_send_lock)
            {
                m_send_pack_list.Clear();
            }
            lock (m_receive_lock)
            {
                m_receive_pack_list.Clear();
            }
        }
		#endregion
    }
}
