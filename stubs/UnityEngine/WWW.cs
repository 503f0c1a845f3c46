// Stand-in for UnityEngine.WWW: real HTTP GET through HttpClient, and
// file reads for file://, jar:file://<zip>!/<entry> and plain paths. The request runs on a background task, so
// isDone becomes true without the player loop (busy-waits end); usable from any thread.
using System;
using System.IO;
using System.IO.Compression;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient s_http = new HttpClient();
        readonly CancellationTokenSource m_cancel = new CancellationTokenSource();
        volatile bool m_done;
        byte[] m_bytes = new byte[0];
        string m_error;
        AssetBundle m_bundle;

        public WWW(string url)
        {
            this.url = url;
            Task.Run(() => Fetch(url));
        }

        void Fetch(string url)
        {
            try
            {
                if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
                {
                    using HttpResponseMessage response = s_http.Send(new HttpRequestMessage(HttpMethod.Get, url), m_cancel.Token);
                    m_bytes = response.Content.ReadAsByteArrayAsync(m_cancel.Token).GetAwaiter().GetResult();
                    if (!response.IsSuccessStatusCode) m_error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
                else m_bytes = ReadLocal(url);
            }
            catch (Exception e) { m_error = e is OperationCanceledException ? "Aborted" : e.Message; }
            m_done = true;
        }

        /// file://path, jar:file://archive!/entry (entry read from the zip archive) or a plain path.
        static byte[] ReadLocal(string url)
        {
            string path = url;
            if (path.StartsWith("jar:")) path = path.Substring(4);
            if (path.StartsWith("file://")) path = Uri.UnescapeDataString(path.Substring(7));
            int bang = path.IndexOf("!/", StringComparison.Ordinal);
            if (bang >= 0)
            {
                string archive = path.Substring(0, bang), entry = path.Substring(bang + 2);
                if (!File.Exists(archive)) return File.ReadAllBytes(Path.Combine(archive, entry));
                using ZipArchive zip = ZipFile.OpenRead(archive);
                ZipArchiveEntry e = zip.GetEntry(entry) ?? throw new FileNotFoundException("Couldn't open file " + url);
                using Stream s = e.Open();
                MemoryStream ms = new MemoryStream();
                s.CopyTo(ms);
                return ms.ToArray();
            }
            if (!File.Exists(path)) throw new FileNotFoundException("Couldn't open file " + path);
            return File.ReadAllBytes(path);
        }

        public string url { get; private set; }
        public bool isDone { get { return m_done; } }
        public override bool keepWaiting { get { return !m_done; } }
        /// <summary>
        /// In this stub progress is only 0 until the fetch ends and 1 after it, unlike Unity, which
        /// reports the fraction downloaded so far.
        /// </summary>
        public float progress { get { return m_done ? 1f : 0f; } }
        /// Null on success.
        public string error { get { return m_done ? m_error : null; } }
        public byte[] bytes { get { return m_done ? m_bytes : new byte[0]; } }
        public string text { get { return m_done ? new StreamReader(new MemoryStream(m_bytes), Encoding.UTF8, true).ReadToEnd() : ""; } }
        public Texture2D texture { get { Texture2D t = new Texture2D(2, 2); if (m_done) t.LoadImage(m_bytes); return t; } }
        public AssetBundle assetBundle { get { return m_bundle ??= m_done && m_error == null ? AssetBundle.LoadFromMemory(m_bytes) : null; } }

        public void Dispose() { m_cancel.Cancel(); }

        public static string EscapeURL(string s) { return System.Web.HttpUtility.UrlEncode(s, Encoding.UTF8); }
        public static string UnEscapeURL(string s) { return System.Web.HttpUtility.UrlDecode(s, Encoding.UTF8); }
    }
}
