// Stand-in for Unity's WWW and UnityEngine.Networking.UnityWebRequest: real downloads; http(s) URLs go to GAME_SERVER with the URL's host in the Host header, file:// reads the file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>Sends requests to this machine: GAME_SERVER replaces the scheme, host and port, the original host goes in the Host header.</summary>
    internal static class ServerRoute
    {
        static readonly HttpClient client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = true }) { Timeout = TimeSpan.FromSeconds(60) };

        public static HttpClient Client => client;

        /// <summary>The address requests really go to, and the Host header they keep.</summary>
        public static (Uri uri, string host) Route(string url)
        {
            var original = new Uri(url);
            var server = Environment.GetEnvironmentVariable("GAME_SERVER");
            if (string.IsNullOrEmpty(server)) return (original, original.Authority);
            var b = new UriBuilder(server.Contains("://") ? server : "http://" + server);
            var target = new UriBuilder(original) { Scheme = b.Scheme, Host = b.Host, Port = b.Port };
            return (target.Uri, original.Authority);
        }
    }

    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public Dictionary<string, string> headers => new Dictionary<string, string> { ["Content-Type"] = "application/x-www-form-urlencoded" };
        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());
        public byte[] data
        {
            get
            {
                var sb = new StringBuilder();
                foreach (var f in fields)
                {
                    if (sb.Length > 0) sb.Append('&');
                    sb.Append(Uri.EscapeDataString(f.Key)).Append('=').Append(Uri.EscapeDataString(f.Value));
                }
                return Encoding.UTF8.GetBytes(sb.ToString());
            }
        }
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly object gate = new object();
        volatile bool done;
        byte[] data = new byte[0];
        long received, total;
        readonly CancellationTokenSource cancel = new CancellationTokenSource();

        public string url { get; }
        public string error { get; private set; }
        public bool isDone => done;
        public float progress { get { lock (gate) return done ? 1f : total > 0 ? (float)received / total : 0f; } }
        public int bytesDownloaded { get { lock (gate) return (int)received; } }
        public byte[] bytes { get { lock (gate) return data; } }
        public string text => Encoding.UTF8.GetString(bytes);
        public Dictionary<string, string> responseHeaders { get; } = new Dictionary<string, string>();
        public Texture2D texture => new Texture2D(1, 1);
        public AudioClip GetAudioClip() => new AudioClip { name = Path.GetFileNameWithoutExtension(url) };
        public override bool keepWaiting => !done;

        public WWW(string url) : this(url, null, null) { }
        public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
        public WWW(string url, byte[] postData) : this(url, postData, null) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            Task.Run(() => Fetch(postData, headers));
        }

        async Task Fetch(byte[] postData, Dictionary<string, string> headers)
        {
            try
            {
                if (url.StartsWith("file://") || File.Exists(url))
                {
                    var path = url.StartsWith("file://") ? new Uri(url).LocalPath : url;
                    var b = File.ReadAllBytes(path);
                    lock (gate) { data = b; received = total = b.Length; }
                    return;
                }
                var (uri, host) = ServerRoute.Route(url);
                var req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, uri);
                req.Headers.Host = host;
                if (postData != null) req.Content = new ByteArrayContent(postData);
                if (headers != null)
                    foreach (var h in headers)
                        if (!req.Headers.TryAddWithoutValidation(h.Key, h.Value) && req.Content != null)
                        {
                            req.Content.Headers.Remove(h.Key);
                            req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                        }
                using var resp = await ServerRoute.Client.SendAsync(req, HttpCompletionOption.ResponseHeadersRead, cancel.Token);
                foreach (var h in resp.Headers) responseHeaders[h.Key.ToUpperInvariant()] = string.Join(",", h.Value);
                lock (gate) total = resp.Content.Headers.ContentLength ?? 0;
                using var stream = await resp.Content.ReadAsStreamAsync();
                var ms = new MemoryStream();
                var buf = new byte[65536];
                int n;
                while ((n = await stream.ReadAsync(buf, 0, buf.Length, cancel.Token)) > 0)
                {
                    ms.Write(buf, 0, n);
                    lock (gate) received += n;
                }
                lock (gate) data = ms.ToArray();
                if (!resp.IsSuccessStatusCode) error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
            }
            catch (Exception ex)
            {
                error = ex.Message;
            }
            finally
            {
                done = true;
            }
        }

        public void Dispose() => cancel.Cancel();
        public static string EscapeURL(string s) => Uri.EscapeDataString(s);
        public static string UnEscapeURL(string s) => Uri.UnescapeDataString(s);
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler : IDisposable
    {
        internal byte[] buffer = new byte[0];
        public byte[] data => buffer;
        public string text => Encoding.UTF8.GetString(buffer);
        public bool isDone { get; internal set; }
        public void Dispose() { }
    }

    public class DownloadHandlerBuffer : DownloadHandler { }

    public class UploadHandler : IDisposable
    {
        internal byte[] payload;
        public byte[] data => payload;
        public string contentType { get; set; }
        public void Dispose() { }
    }

    public class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { payload = data; }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    public class UnityWebRequest : IDisposable
    {
        public const string kHttpVerbGET = "GET", kHttpVerbPOST = "POST";
        readonly Dictionary<string, string> headers = new Dictionary<string, string>();
        public string url { get; set; }
        public string method { get; set; } = "GET";
        public DownloadHandler downloadHandler { get; set; } = new DownloadHandlerBuffer();
        public UploadHandler uploadHandler { get; set; }
        public int timeout { get; set; }
        public long responseCode { get; private set; }
        public string error { get; private set; }
        public bool isDone { get; private set; }
        public bool isNetworkError { get; private set; }
        public bool isHttpError => responseCode >= 400;
        public float downloadProgress => isDone ? 1f : 0f;
        public ulong downloadedBytes => (ulong)downloadHandler.buffer.Length;

        public UnityWebRequest() { }
        public UnityWebRequest(string url) { this.url = url; }
        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }

        public static UnityWebRequest Get(string url) => new UnityWebRequest(url, "GET");
        public static UnityWebRequest Post(string url, WWWForm form) =>
            new UnityWebRequest(url, "POST") { uploadHandler = new UploadHandlerRaw(form.data) { contentType = "application/x-www-form-urlencoded" } };
        public static UnityWebRequest Post(string url, string postData) =>
            new UnityWebRequest(url, "POST") { uploadHandler = new UploadHandlerRaw(Encoding.UTF8.GetBytes(postData)) { contentType = "application/x-www-form-urlencoded" } };

        public void SetRequestHeader(string name, string value) => headers[name] = value;
        public string GetResponseHeader(string name) => null;

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var op = new UnityWebRequestAsyncOperation { webRequest = this, isDone = false };
            Task.Run(async () =>
            {
                try
                {
                    var (uri, host) = ServerRoute.Route(url);
                    var req = new HttpRequestMessage(new HttpMethod(method), uri);
                    req.Headers.Host = host;
                    if (uploadHandler?.payload != null)
                    {
                        req.Content = new ByteArrayContent(uploadHandler.payload);
                        if (uploadHandler.contentType != null) req.Content.Headers.TryAddWithoutValidation("Content-Type", uploadHandler.contentType);
                    }
                    foreach (var h in headers)
                        if (!req.Headers.TryAddWithoutValidation(h.Key, h.Value) && req.Content != null)
                        {
                            req.Content.Headers.Remove(h.Key);
                            req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                        }
                    using var resp = await ServerRoute.Client.SendAsync(req);
                    responseCode = (long)resp.StatusCode;
                    downloadHandler.buffer = await resp.Content.ReadAsByteArrayAsync();
                    if (!resp.IsSuccessStatusCode) error = "HTTP/1.1 " + responseCode + " " + resp.ReasonPhrase;
                }
                catch (Exception ex)
                {
                    error = ex.Message;
                    isNetworkError = true;
                }
                isDone = true;
                downloadHandler.isDone = true;
                MainThread.Post(op.Complete);
            });
            return op;
        }

        public UnityWebRequestAsyncOperation Send() => SendWebRequest();
        public void Abort() { }
        public void Dispose() { }
    }
}
