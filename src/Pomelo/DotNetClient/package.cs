/*
 * Builds the client's binary request frames and splits server frames into protobuf responses. A
 * Package carries either one outgoing ClientRequest, filled from a NetReq and global user state,
 * or the list of ClientResponse records parsed from a reply. encode writes a 17-byte header
 * (big-endian total length, four marker bytes, a compress byte, a random number and a checksum)
 * followed by a single flag/length/body record. decode walks the same record layout after the
 * header. The read/write helpers convert integers between host and network byte order, and Init
 * must run once before encode because encode draws the header's random number from m_random.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using DotNetClient;
using Beagle;
using System.Net;

namespace Pomelo.DotNetClient
{
    /// <summary>
    /// Outgoing packages use m_request, while decoded packages use m_response_list and
    /// m_is_valid_pkg, so each instance fills only one side.
    /// </summary>
    public class Package
    {
        public client_netio_protocol.ClientRequest m_request;
        public List<client_netio_protocol.ClientResponse> m_response_list;
        /// <summary>
        /// Stays true unless decode hits a bad record length, a failed decompression or a failed
        /// deserialize; in those cases the list is also set to null.
        /// </summary>
        public bool m_is_valid_pkg = true;

        /// <summary>
        /// Used by decode, which leaves m_request null.
        /// </summary>
        public Package()
        {

        }

        public Package(NetReq param)
        {
            m_request = new client_netio_protocol.ClientRequest();
            m_request.service_type = param.m_service_type;
            m_request.seq = (uint)param.m_seq_num;
            m_request.time = (uint)TimerManager.GameTime();
            m_request.uid = (uint)BinDatabase.UserId;
            // A NetReq sid of -1 means no explicit server, so the logged-in server id is used
            // instead.
            m_request.sid = (param.m_sid != -1) ? param.m_sid : BinDatabase.ServerId;
            m_request.aid = UtilUserData.GetAllianceId();
            m_request.m_scene = UtilUserData.GetCurScene();
            m_request.m_sid = UtilUserData.GetMSid();
            m_request.m_pos = UtilUserData.GetCurMapPos();
            m_request.cid = param.m_cid;
            m_request.clv = param.m_clv;
            m_request.login_time = param.m_login_time;
            m_request.did = (Util.GetDeviceId());
            // The request parameters travel as the UTF-8 bytes of the NetReq's URL form rather
            // than as separate protobuf fields.
            m_request.req_url = System.Text.Encoding.UTF8.GetBytes(param.ToUrl());
            m_request.cmd = param.m_command;
        }
    }

    public class PackageProtocol
    {
        public const int HEADER_LENGTH = 17;
        // AsynchronousSocket reads this many bytes first; the total length in them counts the header.
        public static int protocolHeadLen = HEADER_LENGTH;

        private static Random m_random;

        public static void Init()
        {
            if (m_random == null)
            {
                m_random = new Random((int)System.DateTime.Now.Ticks);
            }
        }

        /// <summary>
        /// Passed as the first argument to CRC32.GetCRC32 when encode computes the header checksum.
        /// </summary>
        private static uint WEBSEARCH_ENCRYPTION_KEY = 2023338300;
        private static uint WEBSEARCH_EWORDS_MAX_LEN = 5;

        /// <summary>
        /// Output capacity offered to the decompressor, 512000 bytes, which is the largest
        /// decompressed record body decode can accept.
        /// </summary>
        private static int s_response_len = 1024 * 500;
        /// <summary>
        /// Scratch buffer reused by every decode call for decompressed output; its contents are
        /// meaningful only up to the size returned by the latest UnzipContent call.
        /// </summary>
        private static byte[] m_response_bytes = new byte[s_response_len];
        private static System.Object m_response_lock = new System.Object();

        /// <summary>
        /// Serializes the request first because the body length sets the total frame length; the
        /// header is filled in afterwards. For example, a 10-byte protobuf body gives 17 + 1 + 4 +
        /// 10 = 32 bytes, with the flag at byte 17, the body length 10 at bytes 18–21 and the body
        /// from byte 22. Any exception, including m_random still being null because Init was never
        /// called, is logged and yields null, so callers must check the result.
        /// </summary>
        static public byte[] encode(Package pkg)
        {
            try
            {
                byte[] buffer;
                long length = HEADER_LENGTH;//长度头 + 标识符 
                using (var ms = new System.IO.MemoryStream())
                {
                    ProtoBuf.Serializer.Serialize(ms, pkg.m_request);
                    length += 1 + 4 + ms.Length; //flag + len + body

                    buffer = new byte[length];
                    buffer[HEADER_LENGTH] = 0;//flag 暂时随便填

                    writeUInt(HEADER_LENGTH + 1,  (uint)ms.Length, buffer);
                    // Rewinds the stream so Read copies the serialized body from its start into
                    // the buffer after the 5-byte record prefix.
                    ms.Position = 0;
                    ms.Read(buffer, HEADER_LENGTH + 5, (int)ms.Length);
                }

                int offset = 0;
                writeUInt(offset, (uint)length, buffer); //整个包长度
                offset += 4;

                buffer[offset] = 0x53; //S
                ++offset;

                buffer[offset] = 0x4F; //O            
                ++offset;

                buffer[offset] = 0x53; //S
                ++offset;

                buffer[offset] = 0x4F; //O            
                ++offset;

                buffer[offset] = 0; //compress标志 暂时随便填
                ++offset;

                // Next returns a non-negative int, so the value fits in 31 bits before the cast.
                uint magic_num = (uint)m_random.Next();
                byte[] magic_num_buf = System.BitConverter.GetBytes(magic_num);

                // These bytes are in host order and are placed here only for the checksum below,
                // which is called with the arguments 4 and 4 + 1 + 4, the span from the markers
                // through this number.
                buffer[offset] = magic_num_buf[0];
                buffer[offset + 1] = magic_num_buf[1];
                buffer[offset + 2] = magic_num_buf[2];
                buffer[offset + 3] = magic_num_buf[3];

                uint checksum = CRC32.GetCRC32(WEBSEARCH_ENCRYPTION_KEY, buffer, 4, 4 + 1 + 4);

                // After the checksum is taken, the same number is rewritten in network order, so
                // on a little-endian host the bytes that are sent differ from the bytes the
                // checksum was computed over.
                writeUInt(offset, magic_num, buffer);
                offset += 4;

                writeUInt(offset, checksum, buffer);
                offset += 4;

                return buffer;
            }
            catch (Exception e)
            {
                Debuger.Log("[Socket]encode data error:" + e.Message + ", " + e.StackTrace);                
                return null;
            }
        }

        /// <summary>
        /// Parses a complete frame whose first four bytes give its total length. It returns null
        /// when an unexpected exception occurs, for example when buf is shorter than the lengths it
        /// claims. A bad record length, failed decompression or failed deserialize gives a Package
        /// with m_is_valid_pkg false and a null list. Otherwise the Package is valid, though its
        /// list may be empty, as when tot_len is 17 and no record follows.
        /// </summary>
        static public Package decode(byte[] buf)
        {
            int offset = 0;
            Package pkg = new Package();
            try
            {
                pkg.m_response_list = new List<client_netio_protocol.ClientResponse>();
                //包长度
                int tot_len = (int)readUInt(offset, buf);
                // Together with the skip of 9 that follows, this moves past bytes 4–12; the next
                // read takes bytes 13–16 and leaves offset at HEADER_LENGTH, where the first
                // record starts.
                offset += 4;

                //跳过头
                offset += 9;

                //magic number
                uint magic_num = readUInt(offset, buf);
                offset += 4;

                // Each record is one flag byte, a 4-byte big-endian length and that many body
                // bytes, repeated until offset reaches tot_len. For example, tot_len 40 with one
                // record of length 18 ends exactly at 17 + 5 + 18 = 40.
                while (offset < tot_len)
                {
                    byte flag = buf[offset];
                    ++offset;
                    // Only bit 0 of the flag is tested; the other bits are ignored.
                    bool compress_flag = ((flag & 1) == 1);

                    int data_len = (int)readUInt(offset, buf);
                    offset += 4;
                    // Rejects a record whose body would run past the declared total length, before
                    // any of its bytes are copied.
                    if (offset + data_len > tot_len)
                    {
                        Debuger.Log("response pacakge lenght error, datalen:" + data_len + ", total len:" + tot_len);
                        pkg.m_is_valid_pkg = false;
                        pkg.m_response_list = null;
                        return pkg;
                    }
                    using (var ms = new System.IO.MemoryStream())
                    {
                        if (compress_flag == true)
                        {
                            byte[] buf_in = new byte[data_len];
                            Array.Copy(buf, offset, buf_in, 0, data_len);
                            // Decompresses into the shared m_response_bytes; a negative return
                            // marks failure, otherwise the return is the number of decompressed
                            // bytes.
                            int size = ExternalLib.UnzipContent(buf_in, data_len, m_response_bytes, s_response_len, false);
                            if (size < 0)
                            {
                                //解压缩失败
                                Debuger.Log("[uncompress package error], ret code:" + size);
                                pkg.m_is_valid_pkg = false;
                                pkg.m_response_list = null;
                                return pkg;
                            }
                            ms.Write(m_response_bytes, 0, size);
                        }
                        else
                        {
                            ms.Write(buf, offset, data_len);
                        }

                        // Rewinds after writing so Deserialize reads the record from its first
                        // byte.
                        ms.Position = 0;
                        try
                        {
                            client_netio_protocol.ClientResponse response = ProtoBuf.Serializer.Deserialize<client_netio_protocol.ClientResponse>(ms);
                            pkg.m_response_list.Add(response);
                        }
                        catch (Exception ex)
                        {
                            pkg.m_is_valid_pkg = false;
                            pkg.m_response_list = null;
                            Debuger.Log("[decode package error]: deserialize failed," + ex.Message);
                            return pkg;
                        }
                    }
                                        
                    // Advances past the body in the source buffer; for a compressed record this is
                    // the compressed length, not the decompressed size.
                    offset += data_len;
                }
                return pkg;
            }
            catch (Exception e)
            {
                Debuger.Log("[Socket]decode data error:" + e.Message + ", " + e.StackTrace);
                return null;
            }
        }

        /// <summary>
        /// Converts to big-endian before taking the bytes, so 32 is stored as 00 00 00 20 whatever
        /// the host order. The cast to int keeps all 32 bits, so values above int.MaxValue
        /// round-trip through readUInt.
        /// </summary>
        static public void writeUInt(int offset, uint value, byte[] bytes)
        {
            int network_val = IPAddress.HostToNetworkOrder((int)value);
            byte[] buf = System.BitConverter.GetBytes(network_val);

            bytes[offset] = buf[0];
            bytes[offset + 1] = buf[1];
            bytes[offset + 2] = buf[2];
            bytes[offset + 3] = buf[3];
        }

        /// <summary>
        /// Same as writeUInt but for two bytes, so 0x0102 is stored as 01 02.
        /// </summary>
        static public void writeShort(int offset, ushort value, byte[] bytes)
        {
            short network_val = IPAddress.HostToNetworkOrder((short)value);
            byte[] buf = System.BitConverter.GetBytes(network_val);

            bytes[offset] = buf[0];
            bytes[offset + 1] = buf[1];
        }

        static public void writeBytes(int start, int len, byte[] src, byte[] target)
        {
            writeBytes(start, len, src, 0, target);
        }

        /// <summary>
        /// Copies byte by byte with no length checks of its own, so an out-of-range index throws
        /// IndexOutOfRangeException.
        /// </summary>
        static public void writeBytes(int start, int len, byte[] src, int target_start, byte[] target)
        {
            for (int i = 0; i < len; ++i)
            {
                target[target_start + i] = src[start + i];
            }
        }

        /// <summary>
        /// Inverse of writeShort: reads two big-endian bytes at offset and returns them in host
        /// order.
        /// </summary>
        static public ushort readShort(int offset, byte[] bytes)
        {
            short val = System.BitConverter.ToInt16(bytes, offset);
            short host_val = IPAddress.NetworkToHostOrder(val);
            return (ushort)host_val;
        }

        /// <summary>
        /// Inverse of writeUInt; decode relies on it for the total length and for each record
        /// length.
        /// </summary>
        static public uint readUInt(int offset, byte[] bytes)
        {
            int val = System.BitConverter.ToInt32(bytes, offset);
            int host_val = IPAddress.NetworkToHostOrder(val);
            return (uint)host_val;
        }

        /// <summary>
        /// Reads eight big-endian bytes at offset and returns them in host order.
        /// </summary>
        static public long readLong(int offset, byte[] bytes)
        {
            long val = System.BitConverter.ToInt64(bytes, offset);
            long host_val = IPAddress.NetworkToHostOrder(val);
            return (long)host_val;
        }

        static public void readBytes(uint start, uint len, byte[] bytes, byte[] target)
        {
            readBytes(start, len, bytes, 0, target);
        }

        static public void readBytes(uint start, uint len, byte[] bytes, uint target_start, byte[] target)
        {
            for (int i = 0; i < len; ++i)
            {
                target[target_start + i] = bytes[start + i];
            }
        }
    }
}
