/*
 * Wraps one TCP connection: it resolves the host, connects, sends byte arrays, and rebuilds the
 * incoming stream into whole packages that go to the message processor. Each package starts with a
 * fixed-length head, and the value read from the start of that head is the package's total length,
 * head included. ResponseObject carries the parsing state across receive callbacks, moving between
 * the head and body states. Connection changes go through NetWorkChanged, which passes only real
 * changes to the owner's listener. Dispose clears the callbacks and closes the socket, so
 * callbacks still in flight find a different or null socket and stop.
 */
using System;
using System.Net;
using System.Net.Sockets;

namespace Pomelo.DotNetClient {
    /// <summary>
    /// Holds the parse state for one connection's receive stream. m_socket_buffer receives each raw
    /// chunk, m_pkg_head_fixed_buffer gathers the head, and m_pkg_buffer holds the whole package
    /// once its length is known. m_pkg_buffer_offset counts the bytes collected so far for the
    /// current package, head bytes included.
    /// </summary>
    class ResponseObject
    {
        public const int m_socket_buffer_size = 1024;
        public Socket m_working_socket;
        public SessionState m_stat;
        public int m_pkg_buffer_size;
        public int m_pkg_buffer_offset;
        public byte[] m_pkg_buffer;
        public byte[] m_socket_buffer = new byte[m_socket_buffer_size];
        public byte[] m_pkg_head_fixed_buffer = new byte[PackageProtocol.protocolHeadLen];

        public ResponseObject()
        {
        }

        /// <summary>
        /// Returns to head parsing for the next package; the head buffer is overwritten by the next
        /// head rather than cleared.
        /// </summary>
        public void Reset()
        {
            m_stat = SessionState.RECIEVING_HEAD;
            m_pkg_buffer_size = 0;
            m_pkg_buffer_offset = 0;
            m_pkg_buffer = null;
        }
    }

    public class AsynchronousSocket
    {
        private Socket m_socket;
        private NetWorkState m_network_stat;
        private ResponseObject m_rsp_obj;
        private Action<byte[]> m_message_processor;
        private Action<NetWorkState> m_network_event;
            
        private int m_port;
        private bool m_disposed;

        private Object m_update_network_stat_lock = new Object();

        private string m_host = string.Empty;

        public AsynchronousSocket()
        { 
        }

        public void Init(string host, int port, Action<byte[]> processor, Action<NetWorkState> network = null)
        {
            this.m_host = host;
            this.m_port = port;
            m_message_processor = processor;
            m_network_event = network;

            m_disposed = false;
            m_network_stat = NetWorkState.CLOSED;
        }

        /// <summary>
        /// Runs only once; later calls return at once. Nulling the processor and the listener stops
        /// late async callbacks from reporting into the owner. Socket errors during shutdown are
        /// only logged.
        /// </summary>
        public void Dispose()
        {
            if (m_disposed) return;

            m_disposed = true;

            m_host = null;
            m_port = 0;

            m_message_processor = null;
            m_network_event = null;

            if (m_socket != null)
            {
                try
                {
                    Debuger.Log("[Socket] Disconnect!" + m_socket.Handle);
                    if (m_socket.Connected)
                    {
                        m_socket.Shutdown(SocketShutdown.Both);
                    }
                    m_socket.Close();
                }
                catch (Exception e)
                {
                    Debuger.Log("[Socket] Disconnect Exception!" + e);
                }
                m_socket = null;
            }
        }

        /// <summary>
        /// Does nothing after Dispose. It reports CONNECTING, then resolves the host asynchronously
        /// and uses the first IPv4 or IPv6 address in the order returned. When the connect
        /// completes, it initializes PackageProtocol, reports CONNECTED and starts receiving. A DNS
        /// failure, a missing usable address and a socket error all end in ERROR.
        /// </summary>
        public void Connect()
        {
            if (m_disposed) return;

            NetWorkChanged(NetWorkState.CONNECTING);

            IPAddress ipAddress = null;
            bool isIpv4 = true;
            try
            {
                Dns.BeginGetHostEntry(m_host, delegate (IAsyncResult result_addr) {
                    try
                    {
                        IPHostEntry host = Dns.EndGetHostEntry(result_addr);
                        foreach (IPAddress item in host.AddressList)
                        {
                            if (item.AddressFamily == AddressFamily.InterNetwork || item.AddressFamily == AddressFamily.InterNetworkV6)
                            {
                                ipAddress = item;
                                isIpv4 = (item.AddressFamily == AddressFamily.InterNetwork);
                                break;
                            }
                        }
                        if (ipAddress == null)
                            throw new Exception("can not parse host : " + m_host);
                        UDPSender.sendMessageOnlyDeviceid("[Socket]parse address suc, ip:" + ipAddress.ToString());
                        m_socket = new Socket(ipAddress.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
                        IPEndPoint iep = new IPEndPoint(ipAddress, m_port);
                        Debuger.Log("[Socket] start real connect!");
                        // The socket is passed as the async state, so the completion finishes the
                        // connect on the socket that this attempt created.
                        m_socket.BeginConnect(iep, new AsyncCallback(result =>
                        {
                            Socket client = (Socket)result.AsyncState;
                            try
                            {
                                client.EndConnect(result);
                                Debuger.Log("[Socket] connect success!");
                                PackageProtocol.Init();
                                UDPSender.sendMessageOnlyDeviceid("[Socket]connect suc, is_ipv4:" + isIpv4);
                                NetWorkChanged(NetWorkState.CONNECTED);
                                Receive(client);
                            }
                            catch (SocketException)
                            {
                                NetWorkChanged(NetWorkState.ERROR);
                            }
                        }), m_socket);
                    }
                    catch (Exception dns)
                    {
                        Debuger.Log("[Socket] dns exception!" + dns);
                        UDPSender.sendMessageOnlyDeviceid("[Socket] dns exception, error:" + dns.Message);
                        NetWorkChanged(NetWorkState.ERROR);
                    }

                }, new object());
            }
            catch (Exception e)
            {
                Debuger.Log("[Socket] connect exception!" + e);
                UDPSender.sendMessageOnlyDeviceid("[Socket] connect exception, error:" + e.Message);
                NetWorkChanged(NetWorkState.ERROR);
            }
        }

        public NetWorkState GetNetWorkState()
        {
            return m_network_stat;
        }

        /// <summary>
        /// Ignores a repeat of the current state, so each transition reaches the listener once; for
        /// example, a second CLOSED after a failed send is not passed on.
        /// </summary>
        private void NetWorkChanged(NetWorkState state)
        {
            Debuger.Log("[Socket] NetWorkChanged!" + state);
            if (m_network_stat == state) return;

            m_network_stat = state;
            if (m_network_event != null)
            {
                m_network_event(state);
            }
        }

        /// <summary>
        /// Starts an asynchronous send of the whole buffer, and sendCallback checks its completion.
        /// Any exception thrown here, including one from a null socket, is reported as CLOSED.
        /// </summary>
        public void send(byte[] buffer)
        {
            try
            {
                m_socket.BeginSend(buffer, 0, buffer.Length, 0, new AsyncCallback(sendCallback), m_socket);
            }
            catch (Exception e)
            {
                NetWorkChanged(NetWorkState.CLOSED);
                Debuger.Log("[Socket] send Exception!" + e);
            }
        }

        private void sendCallback(IAsyncResult asyncSend)
        {
            Socket client = (Socket)asyncSend.AsyncState;
            try
            {
                Debuger.Log("[Socket] send callback!");
                client.EndSend(asyncSend);
            }
            catch (Exception e)
            {
                NetWorkChanged(NetWorkState.CLOSED);
                Debuger.Log("[Socket] send callback Exception!" + e);
            }
        }

        /// <summary>
        /// Creates fresh parse state bound to this socket and starts the first receive of up to
        /// 1024 bytes.
        /// </summary>
        private void Receive(Socket client)
        {
            try {
                Debuger.Log("[Socket] start recieve!");
                m_rsp_obj = new ResponseObject();
                m_rsp_obj.m_working_socket = client;

                client.BeginReceive(m_rsp_obj.m_socket_buffer, 0, ResponseObject.m_socket_buffer_size, 0,
                    new AsyncCallback(ReceiveCallback), m_rsp_obj);
            }
            catch(Exception e)
            {
                NetWorkChanged(NetWorkState.CLOSED); 
                Debuger.Log("[Socket] receive Exception!" + e);
            }
        }

        /// <summary>
        /// Ignores any completion whose socket is no longer m_socket, such as one left over after
        /// Dispose or Reconnect. A read of zero bytes means the peer closed the connection and
        /// reports CLOSED. Otherwise the bytes are parsed, and the next receive reuses the same
        /// ResponseObject, so a package split across chunks keeps its progress.
        /// </summary>
        private void ReceiveCallback(IAsyncResult ar)
        {
            try
            {
                ResponseObject rsp = (ResponseObject)ar.AsyncState;
                Socket rsp_client = rsp.m_working_socket;
                if (rsp_client == m_socket)
                {
                    int read_bytes = rsp_client.EndReceive(ar);
                    if (read_bytes > 0)
                    {
                        ProcessBytes(rsp, 0, read_bytes);
                        rsp_client.BeginReceive(rsp.m_socket_buffer, 0, ResponseObject.m_socket_buffer_size, 0,
                                        new AsyncCallback(ReceiveCallback), rsp);
                    }
					else 
					{
						NetWorkChanged(NetWorkState.CLOSED);
					}
                }
            }
            catch (Exception e)
            {
                NetWorkChanged(NetWorkState.CLOSED);
                Debuger.Log("[Socket] recieve callback Exception!" + e);
            }
        }

        /// <summary>
        /// Sends the range from offset to limit of the socket buffer to the head reader or the body
        /// reader, by the current state. The readers call back here to continue with leftover
        /// bytes, so one chunk can complete several packages.
        /// </summary>
        private void ProcessBytes(ResponseObject obj, int offset, int limit)
        {
            if (obj.m_stat == SessionState.RECIEVING_HEAD)
            {
                ReadHead(obj, offset, limit);
            }
            else if (obj.m_stat == SessionState.RECIEVING_BODY)
            {
                ReadBody(obj, offset, limit);
            }
        }

        //包头是固定数量的
        private bool ReadHead(ResponseObject obj, int offset, int limit)
        {
            // remainBytes is what this chunk still holds; left_Bytes is how much of the head is
            // still missing.
            int remainBytes = limit - offset;
            int left_Bytes = PackageProtocol.protocolHeadLen - obj.m_pkg_buffer_offset;
            if (remainBytes >= left_Bytes)
            {
                PackageProtocol.writeBytes(offset, left_Bytes, obj.m_socket_buffer, obj.m_pkg_buffer_offset, obj.m_pkg_head_fixed_buffer);

                // The length counts the whole package, so a value smaller than the head is
                // rejected; ReceiveCallback catches the exception and reports CLOSED.
                int bodyLen = (int)PackageProtocol.readUInt(0, obj.m_pkg_head_fixed_buffer);
                if (bodyLen < PackageProtocol.protocolHeadLen)
                    throw new Exception("invalid package length : " + bodyLen);
                obj.m_pkg_buffer = new byte[bodyLen];

                // The head is copied to the front of the package buffer, so the processor receives
                // the head and the body together.
                PackageProtocol.writeBytes(0, PackageProtocol.protocolHeadLen, obj.m_pkg_head_fixed_buffer, obj.m_pkg_buffer);

                offset += left_Bytes;

                obj.m_pkg_buffer_offset = PackageProtocol.protocolHeadLen;

                obj.m_stat = SessionState.RECIEVING_BODY;

                if (offset <= limit)
                {
                    ProcessBytes(obj, offset, limit);

                }

                return true;
            }
            else
            {
                // Only part of the head has arrived, so it is stored and the next chunk supplies
                // the rest.
                PackageProtocol.writeBytes(offset, remainBytes, obj.m_socket_buffer, obj.m_pkg_buffer_offset, obj.m_pkg_head_fixed_buffer);
                obj.m_pkg_buffer_offset += remainBytes;
                return false;
            }

        }

        private void ReadBody(ResponseObject obj, int offset, int limit)
        {
            // Worked example: a package of length 100 has 60 bytes collected, and a 30-byte chunk
            // arrives. All 30 are copied, the offset reaches 90, and the reader waits. If the next
            // chunk has 25 bytes, 10 of them complete the package, it is dispatched, and the other
            // 15 start the next head.
            int bodyLen = (int)PackageProtocol.readUInt(0, obj.m_pkg_head_fixed_buffer);
            int left_Bytes = bodyLen - obj.m_pkg_buffer_offset;
            if (offset + left_Bytes <= limit)
            {
                PackageProtocol.writeBytes(offset, left_Bytes, obj.m_socket_buffer, obj.m_pkg_buffer_offset, obj.m_pkg_buffer);

                offset += left_Bytes;

                // The processor runs on the receive callback thread, before the next BeginReceive
                // is issued.
                if (m_message_processor != null)
                    m_message_processor(obj.m_pkg_buffer);

                // Reset has to come after the dispatch, because it drops the reference to the
                // finished buffer.
                obj.Reset();

                if (offset < limit)
                {
                    ProcessBytes(obj, offset, limit);
                }
            }
            else
            {
                PackageProtocol.writeBytes(offset, limit - offset, obj.m_socket_buffer, obj.m_pkg_buffer_offset, obj.m_pkg_buffer);
                obj.m_pkg_buffer_offset += limit - offset;
                obj.m_stat = SessionState.RECIEVING_BODY;
            }
        }
    }
}
