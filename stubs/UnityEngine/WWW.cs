// Stand-in for Unity's WWW: real downloads; http(s) URLs go to GAME_SERVER with the URL's host in the Host header, file:// reads the file.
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
        public override bool keepWaiting => !done;

        public WWW(string url) : this(url, null, null) { }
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
    }
}
