// Stand-in for BestHTTP's HTTPRequest, HTTPResponse and HTTPMethods: sends the request with System.Net.Http to the GAME_SERVER address and calls back on the frame loop.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace BestHTTP
{
    /// <summary>
    /// Only Get and Post exist here, while BestHTTP's HTTPMethods also has other verbs such as Put
    /// and Delete; BuildMessage sends every value except Post as a GET.
    /// </summary>
    public enum HTTPMethods
    {
        Get,
        Post,
    }

    public class HTTPResponse
    {
        public int StatusCode { get; }
        public byte[] Data { get; }

        internal HTTPResponse(int statusCode, byte[] data)
        {
            StatusCode = statusCode;
            Data = data;
        }

        public bool IsSuccess
        {
            get { return StatusCode >= 200 && StatusCode < 300; }
        }

        public string DataAsText
        {
            get { return Encoding.UTF8.GetString(Data); }
        }
    }

    /// <summary>
    /// Unlike BestHTTP's HTTPRequest, this stub exposes no State or Exception after a failure, so a
    /// null response is the only sign of one. Its Send also returns nothing, where BestHTTP's
    /// returns the request.
    /// </summary>
    public class HTTPRequest
    {
        private static readonly HttpClient Client = new HttpClient(new HttpClientHandler { UseProxy = false }) { Timeout = TimeSpan.FromSeconds(60) };

        private readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        private readonly Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        private readonly Uri uri;
        private readonly HTTPMethods method;
        private readonly OnRequestFinishedDelegate callback;

        // The body as it is, sent instead of the form fields.
        public byte[] RawData { get; set; }

        public HTTPRequest(Uri uri, HTTPMethods method)
            : this(uri, method, null)
        {
        }

        public HTTPRequest(Uri uri, HTTPMethods method, OnRequestFinishedDelegate callback)
        {
            this.uri = uri;
            this.method = method;
            this.callback = callback;
        }

        public void AddField(string name, string value)
        {
            fields.Add(new KeyValuePair<string, string>(name, value ?? ""));
        }

        public void SetHeader(string name, string value)
        {
            headers[name] = value;
        }

        public void Send()
        {
            Task.Run(Run);
        }

        private async Task Run()
        {
            HTTPResponse response = null;
            try
            {
                using (HttpRequestMessage message = BuildMessage())
                using (HttpResponseMessage reply = await Client.SendAsync(message))
                {
                    byte[] data = await reply.Content.ReadAsByteArrayAsync();
                    response = new HTTPResponse((int)reply.StatusCode, data);
                }
            }
            catch (Exception e)
            {
                // Could not connect or no answer: the callback gets a null response.
                Console.WriteLine("[BestHTTP] " + method + " " + uri + " failed: " + e.Message);
            }
            if (callback != null)
            {
                HTTPResponse result = response;
                // Runs on the frame loop (main thread), never on this worker thread.
                UnityEngine.MainThread.Post(() => callback(this, result));
            }
        }

        private HttpRequestMessage BuildMessage()
        {
            // Every request goes to the GAME_SERVER address; the host named in the URL travels in the Host header.
            Uri server = new Uri(Environment.GetEnvironmentVariable("GAME_SERVER") ?? "http://127.0.0.1:5080");
            Uri target = new Uri(server, uri.PathAndQuery);
            HttpMethod httpMethod = method == HTTPMethods.Post ? HttpMethod.Post : HttpMethod.Get;
            HttpRequestMessage message = new HttpRequestMessage(httpMethod, target);

            string host;
            message.Headers.Host = headers.TryGetValue("Host", out host) ? host : uri.Authority;

            if (RawData != null)
            {
                message.Content = new ByteArrayContent(RawData);
                string contentType;
                if (headers.TryGetValue("Content-Type", out contentType))
                {
                    message.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
                }
            }
            else if (fields.Count > 0)
            {
                // A form is always sent url-encoded, whatever Content-Type header was set.
                message.Content = new FormUrlEncodedContent(fields);
            }
            else if (httpMethod == HttpMethod.Post)
            {
                message.Content = new ByteArrayContent(new byte[0]);
            }

            foreach (KeyValuePair<string, string> header in headers)
            {
                if (header.Key.Equals("Host", StringComparison.OrdinalIgnoreCase) || header.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }
                message.Headers.TryAddWithoutValidation(header.Key, header.Value);
            }
            return message;
        }
    }
}
