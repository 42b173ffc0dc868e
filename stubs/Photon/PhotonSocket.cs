// Stand-in for Photon's client peer: one loopback TCP connection to the server stand-in at PHOTON_SERVER (default 127.0.0.1:5055).
using System;
using System.Net.Sockets;
using System.Threading;
using ExitGames.Client.Photon;

internal sealed class PhotonSocket
{
    readonly object sendLock = new object();
    readonly Action<PhotonSocket, object[]> received;
    TcpClient tcp;
    NetworkStream stream;
    volatile bool closed;

    /// <summary>
    /// Connects on a background thread, says hello as the given kind ("game" or "chat") and user, then hands every
    /// message to received on that thread. The last message is always { "closed" }.
    /// </summary>
    public PhotonSocket(string kind, string userId, Action<PhotonSocket, object[]> received)
    {
        this.received = received;
        Thread thread = new Thread(() => Run(kind, userId));
        thread.IsBackground = true;
        thread.Name = "Photon " + kind;
        thread.Start();
    }

    void Run(string kind, string userId)
    {
        try
        {
            string address = Environment.GetEnvironmentVariable("PHOTON_SERVER");
            if (string.IsNullOrEmpty(address))
            {
                address = "127.0.0.1:5055";
            }
            int colon = address.LastIndexOf(':');
            TcpClient client = new TcpClient();
            client.NoDelay = true;
            client.Connect(address.Substring(0, colon), int.Parse(address.Substring(colon + 1)));
            lock (sendLock)
            {
                tcp = client;
                stream = client.GetStream();
                if (closed)
                {
                    client.Close();
                }
            }
            Send("hello", kind, userId);
            while (!closed)
            {
                object[] message = PhotonWire.ReadMessage(stream);
                if (message == null)
                {
                    break;
                }
                received(this, message);
            }
        }
        catch (Exception)
        {
            // A refused connect or a dropped connection both end in "closed".
        }
        Close();
        received(this, new object[] { "closed" });
    }

    public void Send(params object[] message)
    {
        lock (sendLock)
        {
            if (stream == null || closed)
            {
                return;
            }
            try
            {
                PhotonWire.WriteMessage(stream, message);
            }
            catch (Exception e) when (e is System.IO.IOException || e is ObjectDisposedException || e is SocketException)
            {
                Close();
            }
        }
    }

    public void Close()
    {
        lock (sendLock)
        {
            closed = true;
            if (tcp != null)
            {
                tcp.Close();
            }
        }
    }
}
