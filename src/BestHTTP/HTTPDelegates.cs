/*
 * Shared callback signatures and small enums for the HTTP client, grouped by namespace: request
 * lifecycle hooks, retry causes, supported protocols, authentication schemes, form encodings,
 * futures, log levels and statistics flags.
 */
using System;
using System.Collections.Generic;

namespace BestHTTP
{
    internal delegate void HTTPConnectionRecycledDelegate(ConnectionBase conn);

    public interface IProtocol
    {
        bool IsClosed { get; }
        void HandleEvents();
    }

    public delegate void OnBeforeHeaderSendDelegate(HTTPRequest req);
    /// <summary>
    /// Unlike the other request hooks, this one returns a bool, so the handler hands back a
    /// decision about redirectUri.
    /// </summary>
    public delegate bool OnBeforeRedirectionDelegate(HTTPRequest originalRequest, HTTPResponse response, Uri redirectUri);
    /// <summary>
    /// Progress counts are long, so totals above int.MaxValue (about 2.1 billion) still fit; the
    /// upload hook below uses the same shape.
    /// </summary>
    public delegate void OnDownloadProgressDelegate(HTTPRequest originalRequest, long downloaded, long downloadLength);
    public delegate void OnHeaderEnumerationDelegate(string header, List<string> values);
    public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);
    public delegate void OnUploadProgressDelegate(HTTPRequest originalRequest, long uploaded, long uploadLength);

    internal enum RetryCauses
    {
        None,
        Reconnect,
        Authenticate,
        ProxyAuthenticate,
    }

    public enum SupportedProtocols
    {
        Unknown,
        HTTP,
        WebSocket,
        ServerSentEvents,
    }
}

namespace BestHTTP.Authentication
{
    public enum AuthenticationTypes
    {
        Unknown,
        Basic,
        Digest,
    }
}

namespace BestHTTP.Extensions
{
    public interface IHeartbeat
    {
        void OnHeartbeatUpdate(TimeSpan dif);
    }
}

namespace BestHTTP.Forms
{
    public enum HTTPFormUsage
    {
        Automatic,
        UrlEncoded,
        Multipart,
        RawJSon,
        Unity,
    }
}

namespace BestHTTP.Futures
{
    public delegate void FutureCallback<T>(IFuture<T> future);
    public delegate void FutureErrorCallback(Exception error);

    public enum FutureState
    {
        Pending,
        Processing,
        Success,
        Error,
    }

    public delegate void FutureValueCallback<T>(T value);
}

namespace BestHTTP.Logger
{
    /// <summary>
    /// Byte-backed and ordered from All (0) up to None (5).
    /// </summary>
    public enum Loglevels : byte
    {
        All,
        Information,
        Warning,
        Error,
        Exception,
        None,
    }
}

namespace BestHTTP.Statistics
{
    /// <summary>
    /// A bit set: Connections, Cache and Cookies use 1, 2 and 4, so they combine with |. For
    /// example, Connections | Cookies = 5. All = 255 sets every bit of the byte.
    /// </summary>
    [Flags]
    public enum StatisticsQueryFlags : byte
    {
        Connections = 1,
        Cache = 2,
        Cookies = 4,
        All = 255,
    }
}
