// Stand-in for the Unity engine's WWW, UnityEngine.Networking.UnityWebRequest and Ping: real HTTP
// through System.Net.Http and a real ping through System.Net.NetworkInformation, polled through
// isDone (a coroutine can yield on them).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        internal static readonly HttpClient s_Http = new HttpClient { Timeout = System.Threading.Timeout.InfiniteTimeSpan };
        private readonly Task m_Task;
        private byte[] m_Bytes;
        private string m_Error;

        public WWW(string url) : this(url, null, null) { }

        /// <summary>GET, or POST when postData is given; headers are sent as given.</summary>
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            m_Task = Task.Run(async () =>
            {
                var r = await Fetch(url, postData == null ? HttpMethod.Get : HttpMethod.Post, postData, headers, 60);
                m_Bytes = r.body; m_Error = r.error;
            });
        }

        public string url { get; }
        public bool isDone { get { return m_Task.IsCompleted; } }
        public override bool keepWaiting { get { return !isDone; } }
        public string error { get { return isDone ? m_Error : null; } }
        public string text { get { return Encoding.UTF8.GetString(Bytes); } }

        public Texture2D texture
        {
            get { var t = new Texture2D(2, 2); t.LoadImage(Bytes); return t; }
        }

        public AssetBundle assetBundle
        {
            // This always yields an empty bundle that only carries the URL as its name, whereas
            // Unity builds the bundle from the downloaded bytes.
            get { return isDone && m_Error == null ? new AssetBundle { name = url } : null; }
        }

        public void Dispose() { }

        private byte[] Bytes { get { return isDone && m_Bytes != null ? m_Bytes : new byte[0]; } }

        /// <summary>
        /// This always starts a fresh download and ignores the version and the cache, while Unity
        /// keeps a cache keyed on the URL and version.
        /// </summary>
        public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }

        /// <summary>One request; error is "&lt;status&gt; &lt;reason&gt;" for an HTTP error, the
        /// exception's message when no answer came, null on success.</summary>
        internal static async Task<(byte[] body, string error)> Fetch(string url, HttpMethod method, byte[] body,
            IDictionary<string, string> headers, int timeoutSeconds)
        {
            try
            {
                if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
                    return (File.ReadAllBytes(new Uri(url).LocalPath), null);
                using (var req = new HttpRequestMessage(method, url))
                using (var cts = new System.Threading.CancellationTokenSource())
                {
                    if (timeoutSeconds > 0) cts.CancelAfter(TimeSpan.FromSeconds(timeoutSeconds));
                    if (body != null)
                    {
                        req.Content = new ByteArrayContent(body);
                        req.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
                    }
                    if (headers != null)
                        foreach (var h in headers)
                        {
                            if (req.Content != null && h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase))
                            {
                                req.Content.Headers.Remove("Content-Type");
                                req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                            }
                            else req.Headers.TryAddWithoutValidation(h.Key, h.Value);
                        }
                    using (var resp = await s_Http.SendAsync(req, cts.Token))
                    {
                        var data = await resp.Content.ReadAsByteArrayAsync();
                        return (data, resp.IsSuccessStatusCode ? null : (int)resp.StatusCode + " " + resp.ReasonPhrase);
                    }
                }
            }
            catch (OperationCanceledException) { return (null, "Request timeout"); }
            catch (Exception e) { return (null, e.InnerException?.Message ?? e.Message); }
        }
    }

    public sealed class Ping
    {
        private readonly Task m_Task;

        /// <summary>Sends one echo request (2 s timeout); time stays -1 if it got no reply.</summary>
        public Ping(string address)
        {
            m_Task = Task.Run(async () =>
            {
                try
                {
                    using (var p = new System.Net.NetworkInformation.Ping())
                    {
                        var reply = await p.SendPingAsync(address, 2000);
                        if (reply.Status == System.Net.NetworkInformation.IPStatus.Success) time = (int)reply.RoundtripTime;
                    }
                }
                catch (Exception) { }
            });
        }

        public bool isDone { get { return m_Task.IsCompleted; } }
        public int time { get; private set; } = -1;
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public byte[] data { get; internal set; }
        public string text { get { return data == null ? "" : Encoding.UTF8.GetString(data); } }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal Task m_Task;
        public override bool isDone { get { return m_Task.IsCompleted; } }
    }

    public class UnityWebRequest : IDisposable
    {
        private readonly byte[] m_Body;
        private readonly string m_Method;
        private UnityWebRequestAsyncOperation m_Operation;
        private string m_Error;

        private UnityWebRequest(string url, string method, byte[] body) { this.url = url; m_Method = method; m_Body = body; }

        /// <summary>POST of the string as an application/x-www-form-urlencoded body.</summary>
        public static UnityWebRequest Post(string uri, string postData)
        {
            // The string goes out as UTF-8 unchanged, while Unity URL-encodes it before sending.
            return new UnityWebRequest(uri, "POST", Encoding.UTF8.GetBytes(postData ?? ""));
        }

        public string url { get; }
        /// <summary>Seconds; 0 waits as long as it takes.</summary>
        public int timeout { get; set; }
        public DownloadHandler downloadHandler { get; } = new DownloadHandler();
        public bool isDone { get { return m_Operation != null && m_Operation.isDone; } }
        public string error { get { return isDone ? m_Error : null; } }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            // A second call hands back the first operation, where Unity throws instead of sending
            // again.
            if (m_Operation != null) return m_Operation;
            var timeoutSeconds = timeout;
            m_Operation = new UnityWebRequestAsyncOperation();
            m_Operation.m_Task = Task.Run(async () =>
            {
                var r = await WWW.Fetch(url, new HttpMethod(m_Method), m_Body, null, timeoutSeconds);
                downloadHandler.data = r.body; m_Error = r.error;
            });
            return m_Operation;
        }

        /// <summary>
        /// The body is empty here; Unity's Dispose aborts a running request and releases its
        /// handlers.
        /// </summary>
        public void Dispose() { }
    }
}
