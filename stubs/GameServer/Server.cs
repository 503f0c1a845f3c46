// Stand-in for the game's servers, on 127.0.0.1 only: the HTTP endpoints (server, static, iap, rank, chat, account),
// the game socket (frames of src/Pomelo/DotNetClient/package.cs) and the UDP log receiver (src/udp.cs).
//
// Ports: each value of Assets/Resources/Config/url_replace.json on 127.0.0.1: "http://127.0.0.1:P" gets an HTTP
// listener on P, a bare "127.0.0.1:P" gets a socket listener (TCP) and a UDP receiver on P; https values are skipped.
// Requests: the "request=" query NetReq.ToUrl builds (the native stand-in's encryption is the identity, so it is
// "&key=value..." with escaped values), over HTTP or as ClientRequest.req_url on the socket. The endpoint is the last
// path segment ("/server" -> "server") or, for a .php path, the folder before it
// ("/op.example/account_sys/index_de.php" -> "account_sys"); the command is the "command" parameter.
// Data folder:
//   <endpoint>/<command>.json  the reply to a command, every field optional:
//       {"ret_code":0, "refresh_code":0, "uid":1, "sid":1, "service_type":2004, "compress":false,
//        "tables":{"<table>": <string: sent as its UTF-8 text | any other JSON value: sent as its JSON text>}}
//       No file: ret_code 0 and no tables. uid/sid default to the request's; the socket reply's service_type
//       defaults to 2006 (KEEP_ALIVE) for a 2001 (CONNECT, the heartbeat) request, else 2004 (NET_UPDATE).
//   push/<name>.json           a push in the same form, with service_type 2008 (DB_UPDATED), 2014 (KICK_OUT) or
//                              2015 (SERVER_REBOOT): Push(Load("push", name)), or "push <name>" on standard input.
//   files/<path>               plain files, served for any GET without "request=" (asset update downloads): the CDN
//                              that the "svr_meta" table names (SvrMetaManager): {"pkg":{"<pkg>":{"md5","size","op_md5"}},
//                              "url","url_bak","version","base_version","reload_flag"}; a package is
//                              files/<url path>/<pkg>/<pkg>.<base_version>.zip holding <pkg>/op_<pkg>.json ({"url","url_bak",
//                              "file_list":{"<name>---<params>":{"md5","size","ts"}}}) and <pkg>/<name>---<params> files;
//                              a single file is files/<url path>/<pkg>/<name>---<params>.<ts> (url_bak after 4 tries).
// Hook: Handlers[command] = req => reply overrides a command (a handler in its own file); null = no answer.
//   Iap.cs: gem_recharge, operate_gem_recharge.
//   Account.cs: login, forget_passwd (the account server).
// Records: Requests (every HTTP and socket request), Datagrams (every UDP datagram, as text).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using client_netio_protocol;

namespace GameServer
{
    public class Request
    {
        public string Endpoint, Command, Path;
        public Dictionary<string, string> Params = new Dictionary<string, string>();
        public bool IsSocket;
        public int ServiceType;
        public uint Seq, Uid;
        public int Sid;
    }

    public class Reply
    {
        public int RetCode, RefreshCode;
        public int? ServiceType, Sid;
        public uint? Uid;
        public bool Compress;
        public List<KeyValuePair<string, byte[]>> Tables = new List<KeyValuePair<string, byte[]>>();
    }

    public class Server : IDisposable
    {
        public readonly string DataDir;
        public readonly Dictionary<string, Func<Request, Reply>> Handlers = new Dictionary<string, Func<Request, Reply>>();
        public readonly List<int> HttpPorts = new List<int>(), SocketPorts = new List<int>();
        readonly List<Request> m_requests = new List<Request>();
        readonly List<string> m_datagrams = new List<string>();
        readonly List<HttpListener> m_http = new List<HttpListener>();
        readonly List<TcpListener> m_tcp = new List<TcpListener>();
        readonly List<UdpClient> m_udp = new List<UdpClient>();
        readonly List<TcpClient> m_clients = new List<TcpClient>();
        volatile bool m_stopped;

        public Server(string data_dir = "stubs/GameServer/data", string config = "Assets/Resources/Config/url_replace.json")
        {
            DataDir = data_dir;
            Iap.Add(this);
            Account.Add(this);
            foreach (JsonProperty p in JsonDocument.Parse(File.ReadAllText(config)).RootElement.EnumerateObject())
            {
                string v = p.Value.GetString();
                if (v.StartsWith("http://127.0.0.1:")) Add(HttpPorts, new Uri(v).Port);
                else if (v.StartsWith("127.0.0.1:")) Add(SocketPorts, int.Parse(v.Substring(10)));
            }
        }

        static void Add(List<int> list, int port) { if (!list.Contains(port)) list.Add(port); }

        public Request[] Requests { get { lock (m_requests) return m_requests.ToArray(); } }
        public string[] Datagrams { get { lock (m_datagrams) return m_datagrams.ToArray(); } }

        public void Start()
        {
            foreach (int port in HttpPorts)
            {
                HttpListener l = new HttpListener();
                l.Prefixes.Add("http://127.0.0.1:" + port + "/");
                l.Start();
                m_http.Add(l);
                Task.Run(() => HttpLoop(l));
            }
            foreach (int port in SocketPorts)
            {
                TcpListener t = new TcpListener(IPAddress.Loopback, port);
                t.Start();
                m_tcp.Add(t);
                new Thread(() => AcceptLoop(t)) { IsBackground = true }.Start();
                UdpClient u = new UdpClient(new IPEndPoint(IPAddress.Loopback, port));
                m_udp.Add(u);
                new Thread(() => UdpLoop(u)) { IsBackground = true }.Start();
            }
        }

        public void Dispose()
        {
            m_stopped = true;
            foreach (HttpListener l in m_http) { try { l.Abort(); } catch { } }
            foreach (TcpListener t in m_tcp) t.Stop();
            foreach (UdpClient u in m_udp) u.Close();
            DropClients();
        }

        /// <summary>Closes every socket connection (the server drops the link).</summary>
        public void DropClients()
        {
            lock (m_clients)
            {
                foreach (TcpClient c in m_clients) c.Close();
                m_clients.Clear();
            }
        }

        /// <summary>Sends a reply to every connected socket client, e.g. Push(Load("push", "db_updated")).</summary>
        public void Push(Reply reply)
        {
            byte[] frame = Frame(ToResponse(reply, new Request()), reply.Compress);
            lock (m_clients) foreach (TcpClient c in m_clients) Write(c, frame);
        }

        /// <summary>The reply the data folder holds for endpoint/command (ret_code 0 and no tables without a file).</summary>
        public Reply Load(string endpoint, string command)
        {
            Reply r = new Reply();
            string file = Path.Combine(DataDir, endpoint ?? "", (command ?? "") + ".json");
            if (!File.Exists(file)) return r;
            JsonElement e = JsonDocument.Parse(File.ReadAllText(file)).RootElement;
            JsonElement v;
            if (e.TryGetProperty("ret_code", out v)) r.RetCode = v.GetInt32();
            if (e.TryGetProperty("refresh_code", out v)) r.RefreshCode = v.GetInt32();
            if (e.TryGetProperty("service_type", out v)) r.ServiceType = v.GetInt32();
            if (e.TryGetProperty("uid", out v)) r.Uid = v.GetUInt32();
            if (e.TryGetProperty("sid", out v)) r.Sid = v.GetInt32();
            if (e.TryGetProperty("compress", out v)) r.Compress = v.GetBoolean();
            if (e.TryGetProperty("tables", out v))
                foreach (JsonProperty t in v.EnumerateObject())
                    r.Tables.Add(new KeyValuePair<string, byte[]>(t.Name, Encoding.UTF8.GetBytes(
                        t.Value.ValueKind == JsonValueKind.String ? t.Value.GetString() : t.Value.GetRawText())));
            return r;
        }

        Reply Answer(Request req)
        {
            lock (m_requests) m_requests.Add(req);
            Console.WriteLine("[GameServer] " + (req.IsSocket ? "socket " : "http ") + req.Endpoint + "/" + req.Command);
            Func<Request, Reply> handler;
            lock (Handlers) Handlers.TryGetValue(req.Command ?? "", out handler);
            return handler != null ? handler(req) : Load(req.Endpoint, req.Command);
        }

        /// <summary>Reads path and "request=" parameters from a URL (absolute, or a path with its query).</summary>
        static Request Parse(string url)
        {
            Request req = new Request();
            int q = url.IndexOf('?');
            string path = q < 0 ? url : url.Substring(0, q), query = q < 0 ? "" : url.Substring(q + 1);
            if (path.Contains("://")) path = new Uri(path).AbsolutePath;
            req.Path = path;
            string[] segs = path.Trim('/').Split('/');
            int last = segs.Length - 1;
            req.Endpoint = segs[last].EndsWith(".php") && last > 0 ? segs[last - 1] : segs[last];
            int r = query.IndexOf("request=");
            if (r < 0) return req;
            foreach (string pair in query.Substring(r + 8).Split('&'))
            {
                int eq = pair.IndexOf('=');
                if (eq > 0) req.Params[pair.Substring(0, eq)] = WebUtility.UrlDecode(pair.Substring(eq + 1));
            }
            req.Params.TryGetValue("command", out req.Command);
            return req;
        }

        // ---- HTTP: the header NetHttp.ParseData reads, then one outer block holding a block per table ----
        async Task HttpLoop(HttpListener l)
        {
            while (!m_stopped)
            {
                HttpListenerContext ctx;
                try { ctx = await l.GetContextAsync(); } catch { return; }
                _ = Task.Run(() => HandleHttp(ctx));
            }
        }

        void HandleHttp(HttpListenerContext ctx)
        {
            try
            {
                string raw = ctx.Request.RawUrl;
                byte[] body;
                if (raw.Contains("request="))
                {
                    Reply reply = Answer(Parse(raw));
                    if (reply == null) return;
                    body = HttpBody(reply);
                }
                else
                {
                    string file = Path.Combine(DataDir, "files", WebUtility.UrlDecode(Parse(raw).Path.TrimStart('/')));
                    lock (m_requests) m_requests.Add(new Request { Path = Parse(raw).Path });
                    if (!File.Exists(file)) { ctx.Response.StatusCode = 404; ctx.Response.Close(); return; }
                    body = File.ReadAllBytes(file);
                }
                ctx.Response.ContentLength64 = body.Length;
                ctx.Response.OutputStream.Write(body, 0, body.Length);
                ctx.Response.Close();
            }
            catch (Exception e) { Console.WriteLine("[GameServer] http error: " + e.Message); }
        }

        static byte[] HttpBody(Reply reply)
        {
            long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            MemoryStream inner = new MemoryStream(), ms = new MemoryStream();
            foreach (KeyValuePair<string, byte[]> t in reply.Tables) Block(inner, t.Key, t.Value, now);
            // NetHttp.GetResHeader skips a '{' at index 0, so the header starts after a line break.
            byte[] head = Encoding.UTF8.GetBytes("\n{\"ret_code\":" + reply.RetCode + ",\"refresh_code\":" + reply.RefreshCode + ",\"ret_time_s\":" + now + "}");
            ms.Write(head, 0, head.Length);
            if (reply.Tables.Count > 0) Block(ms, "data", inner.ToArray(), now);
            return ms.ToArray();
        }

        /// <summary>"[name:md5:timestamp:0:len]", 9 bytes, then the payload: NetHttp.StringSplit reads it from ']' + 10.</summary>
        static void Block(MemoryStream ms, string name, byte[] data, long time)
        {
            string md5 = Convert.ToHexString(MD5.HashData(data)).ToLowerInvariant();
            byte[] head = Encoding.UTF8.GetBytes("[" + name + ":" + md5 + ":" + time + ":0:" + data.Length + "]" + new string(' ', 9));
            ms.Write(head, 0, head.Length);
            ms.Write(data, 0, data.Length);
        }

        // ---- Socket: 17-byte header (length, "SOSO", flag, magic, checksum), then sections (flag, length, protobuf) ----
        void AcceptLoop(TcpListener t)
        {
            while (!m_stopped)
            {
                TcpClient c;
                try { c = t.AcceptTcpClient(); } catch { return; }
                lock (m_clients) m_clients.Add(c);
                new Thread(() => ClientLoop(c)) { IsBackground = true }.Start();
            }
        }

        void ClientLoop(TcpClient c)
        {
            try
            {
                NetworkStream s = c.GetStream();
                byte[] head = new byte[17];
                while (!m_stopped && ReadAll(s, head, 0, 17))
                {
                    int total = ReadInt(head, 0);
                    byte[] buf = new byte[total];
                    Array.Copy(head, buf, 17);
                    if (!ReadAll(s, buf, 17, total - 17)) break;
                    for (int off = 17; off < total;)
                    {
                        bool zipped = (buf[off] & 1) == 1;
                        int len = ReadInt(buf, off + 1);
                        byte[] body = new byte[len];
                        Array.Copy(buf, off + 5, body, 0, len);
                        off += 5 + len;
                        if (zipped) body = Unzip(body);
                        ClientRequest cr = ProtoBuf.Serializer.Deserialize<ClientRequest>(new MemoryStream(body));
                        Request req = cr.req_url != null ? Parse(Encoding.UTF8.GetString(cr.req_url)) : new Request();
                        req.IsSocket = true;
                        req.ServiceType = cr.service_type;
                        req.Seq = cr.seq;
                        req.Uid = cr.uid;
                        req.Sid = cr.sid;
                        if (string.IsNullOrEmpty(req.Command)) req.Command = cr.cmd;
                        Reply reply = Answer(req);
                        if (reply != null) Write(c, Frame(ToResponse(reply, req), reply.Compress));
                    }
                }
            }
            catch (Exception e) { if (!m_stopped) Console.WriteLine("[GameServer] socket closed: " + e.Message); }
            lock (m_clients) m_clients.Remove(c);
            c.Close();
        }

        static ClientResponse ToResponse(Reply reply, Request req)
        {
            ClientResponse r = new ClientResponse();
            r.service_type = reply.ServiceType ?? (req.ServiceType == 2001 ? 2006 : 2004);
            r.ret_code = reply.RetCode;
            r.fresh_code = reply.RefreshCode;
            r.seq = req.Seq;
            r.game_time = (uint)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            r.uid = reply.Uid ?? req.Uid;
            r.sid = reply.Sid ?? req.Sid;
            foreach (KeyValuePair<string, byte[]> t in reply.Tables)
                r.table_dom_data.Add(new TableDomData { table_name = t.Key, updt_type = 0, dom_data = t.Value });
            return r;
        }

        static byte[] Frame(ClientResponse response, bool compress)
        {
            MemoryStream body = new MemoryStream();
            ProtoBuf.Serializer.Serialize(body, response);
            byte[] data = body.ToArray();
            if (compress)
            {
                MemoryStream z = new MemoryStream();
                using (ZLibStream zs = new ZLibStream(z, CompressionLevel.Optimal)) zs.Write(data, 0, data.Length);
                data = z.ToArray();
            }
            byte[] frame = new byte[17 + 5 + data.Length];
            WriteInt(frame, 0, frame.Length);
            Encoding.ASCII.GetBytes("SOSO").CopyTo(frame, 4);
            frame[17] = (byte)(compress ? 1 : 0);
            WriteInt(frame, 18, data.Length);
            data.CopyTo(frame, 22);
            return frame;
        }

        static byte[] Unzip(byte[] data)
        {
            MemoryStream o = new MemoryStream();
            using (ZLibStream zs = new ZLibStream(new MemoryStream(data), CompressionMode.Decompress)) zs.CopyTo(o);
            return o.ToArray();
        }

        static void Write(TcpClient c, byte[] frame)
        {
            try { lock (c) c.GetStream().Write(frame, 0, frame.Length); }
            catch (Exception e) { Console.WriteLine("[GameServer] write failed: " + e.Message); }
        }

        static bool ReadAll(Stream s, byte[] buf, int off, int n)
        {
            while (n > 0)
            {
                int got = s.Read(buf, off, n);
                if (got <= 0) return false;
                off += got;
                n -= got;
            }
            return true;
        }

        static int ReadInt(byte[] b, int off) { return b[off] << 24 | b[off + 1] << 16 | b[off + 2] << 8 | b[off + 3]; }
        static void WriteInt(byte[] b, int off, int v) { b[off] = (byte)(v >> 24); b[off + 1] = (byte)(v >> 16); b[off + 2] = (byte)(v >> 8); b[off + 3] = (byte)v; }

        // ---- UDP: UDPSender's text datagrams ----
        void UdpLoop(UdpClient u)
        {
            IPEndPoint from = new IPEndPoint(IPAddress.Any, 0);
            while (!m_stopped)
            {
                byte[] data;
                try { data = u.Receive(ref from); } catch { return; }
                lock (m_datagrams) m_datagrams.Add(Encoding.UTF8.GetString(data));
            }
        }

        /// <summary>dotnet run --project stubs/GameServer -- [--data DIR] [--config url_replace.json];
        /// standard input: "push NAME" sends data/push/NAME.json to the socket clients, "drop" closes them.</summary>
        public static void Main(string[] args)
        {
            string data = "stubs/GameServer/data", config = "Assets/Resources/Config/url_replace.json";
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--data") data = args[i + 1];
                else if (args[i] == "--config") config = args[i + 1];
            }
            Server server = new Server(data, config);
            server.Start();
            Console.WriteLine("[GameServer] data " + data + ", http " + string.Join(",", server.HttpPorts) + ", socket/udp " + string.Join(",", server.SocketPorts));
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (line.StartsWith("push ")) server.Push(server.Load("push", line.Substring(5).Trim()));
                else if (line.Trim() == "drop") server.DropClients();
            }
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
