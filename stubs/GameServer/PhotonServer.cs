// Stand-in for the Photon server (master, game server and chat in one): a loopback TCP listener for the clients of stubs/Photon.
// Messages are object[] { operation, arguments... } in the format of stubs/Photon/Shared/PhotonWire.cs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using ExitGames.Client.Photon;

namespace GameServer
{
    public static class PhotonServer
    {
        /// <summary>Every message, plugin call and room timer runs under this lock.</summary>
        public static readonly object Gate = new object();

        static readonly Dictionary<string, PhotonRoom> rooms = new Dictionary<string, PhotonRoom>();
        static TcpListener listener;
        static Timer sweeper;
        static int roomSeq;

        /// <summary>The clock that clients read as PhotonNetwork.ServerTimestamp, in ms.</summary>
        public static int ServerTimestamp
        {
            get { return Environment.TickCount; }
        }

        /// <summary>Starts listening on 127.0.0.1:port and returns; connections are served on background threads.</summary>
        public static void Start(int port)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Thread accept = new Thread(Accept);
            accept.IsBackground = true;
            accept.Name = "Photon accept";
            accept.Start();
            sweeper = new Timer(_ => { lock (Gate) { Sweep(); } }, null, 1000, 1000);
            Log("listening on 127.0.0.1:" + port);
        }

        internal static void Log(string text)
        {
            Console.WriteLine("[photon] " + text);
        }

        static void Accept()
        {
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                client.NoDelay = true;
                Thread serve = new Thread(() => Serve(new PhotonPeer(client)));
                serve.IsBackground = true;
                serve.Start();
            }
        }

        static void Serve(PhotonPeer peer)
        {
            try
            {
                while (true)
                {
                    object[] message = PhotonWire.ReadMessage(peer.Stream);
                    if (message == null)
                    {
                        break;
                    }
                    lock (Gate)
                    {
                        try
                        {
                            Handle(peer, message);
                        }
                        catch (Exception e) when (!(e is IOException))
                        {
                            Log("error on " + message[0] + " from " + peer.UserId + ": " + e);
                        }
                    }
                }
            }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException || e is SocketException)
            {
            }
            lock (Gate)
            {
                peer.Close();
                if (peer.Kind == "chat")
                {
                    PhotonChat.Dropped(peer);
                }
                else if (peer.Kind == "game")
                {
                    Log(peer.UserId + " disconnected");
                    if (peer.Actor != null)
                    {
                        peer.Actor.Room.Leave(peer.Actor, true);
                    }
                }
            }
        }

        static void Handle(PhotonPeer peer, object[] message)
        {
            string operation = (string)message[0];
            if (operation == "hello")
            {
                // { "hello", "game" or "chat", userId }
                peer.Kind = (string)message[1];
                peer.UserId = (string)message[2];
                if (peer.Kind == "chat")
                {
                    PhotonChat.Connected(peer);
                }
                else
                {
                    Log(peer.UserId + " connected");
                    peer.Send("welcome", ServerTimestamp);
                }
                return;
            }
            if (peer.Kind == "chat")
            {
                PhotonChat.Handle(peer, message);
                return;
            }
            PhotonActor actor = peer.Actor;
            switch (operation)
            {
                case "create":
                    Create(peer, message);
                    break;
                case "join":
                    // { "join", name, playerProperties }
                    Join(peer, (string)message[1], (Hashtable)message[2], false);
                    break;
                case "rejoin":
                    Join(peer, (string)message[1], (Hashtable)message[2], true);
                    break;
                case "random":
                    // { "random", expectedProperties, expectedMaxPlayers, playerProperties }
                    JoinRandom(peer, (Hashtable)message[1], (byte)message[2], (Hashtable)message[3]);
                    break;
                case "leave":
                    // { "leave", becomeInactive }
                    if (actor != null)
                    {
                        actor.Room.Leave(actor, (bool)message[1]);
                    }
                    peer.Send("left");
                    break;
                case "event":
                    // { "event", code, content }
                    if (actor != null)
                    {
                        actor.Room.ClientEvent(actor, (byte)message[1], message[2]);
                    }
                    break;
                case "roomProps":
                    // { "roomProps", changes }
                    if (actor != null)
                    {
                        actor.Room.SetProperties((Hashtable)message[1]);
                    }
                    break;
                case "playerProps":
                {
                    // { "playerProps", actor, changes }
                    PhotonActor target = actor == null ? null : actor.Room.FindActor((int)message[1]);
                    if (target != null)
                    {
                        actor.Room.SetPlayerProperties(target, (Hashtable)message[2]);
                    }
                    break;
                }
                case "flags":
                    // { "flags", visible, open }
                    if (actor != null)
                    {
                        actor.Room.IsVisible = (bool)message[1];
                        actor.Room.IsOpen = (bool)message[2];
                    }
                    break;
            }
        }

        static void Create(PhotonPeer peer, object[] message)
        {
            // { "create", name, maxPlayers, playerTtl, emptyRoomTtl, visible, open, plugin, roomProperties, playerProperties }
            string name = (string)message[1] ?? Guid.NewGuid().ToString("N");
            if (peer.Actor != null)
            {
                Fail(peer, "create", ErrorCode.OperationNotAllowedInCurrentState, "Already in a room.");
                return;
            }
            if (rooms.ContainsKey(name))
            {
                Fail(peer, "create", ErrorCode.GameIdAlreadyExists, "A game with the specified id already exist.");
                return;
            }
            PhotonRoom room = new PhotonRoom(name, ++roomSeq, (byte)message[2], (int)message[3], (int)message[4], (bool)message[5],
                (bool)message[6], (string)message[7], (Hashtable)message[8]);
            rooms[name] = room;
            Log(peer.UserId + " created room " + name + " " + Describe(room.Properties) + (room.PluginName != null ? " plugin " + room.PluginName : ""));
            room.Enter(peer, (Hashtable)message[9], true);
        }

        static void Join(PhotonPeer peer, string name, Hashtable playerProperties, bool rejoin)
        {
            string operation = rejoin ? "rejoin" : "join";
            PhotonRoom room;
            if (peer.Actor != null)
            {
                Fail(peer, operation, ErrorCode.OperationNotAllowedInCurrentState, "Already in a room.");
                return;
            }
            if (name == null || !rooms.TryGetValue(name, out room))
            {
                Fail(peer, operation, ErrorCode.GameDoesNotExist, "Game does not exist");
                return;
            }
            PhotonActor known = room.Actors.FirstOrDefault(a => a.UserId == peer.UserId);
            if (rejoin)
            {
                if (known == null)
                {
                    Fail(peer, operation, ErrorCode.JoinFailedWithRejoinerNotFound, "Rejoiner not found in the room.");
                }
                else if (known.IsActive)
                {
                    Fail(peer, operation, ErrorCode.JoinFailedFoundActiveJoiner, "This user is already active in the room.");
                }
                else
                {
                    Log(peer.UserId + " rejoined room " + name);
                    room.Rejoin(peer, known, playerProperties);
                }
                return;
            }
            if (known != null)
            {
                Fail(peer, operation, known.IsActive ? ErrorCode.JoinFailedFoundActiveJoiner : ErrorCode.JoinFailedFoundInactiveJoiner,
                    "This user is already in the room.");
            }
            else if (!room.IsOpen)
            {
                Fail(peer, operation, ErrorCode.GameClosed, "Game closed");
            }
            else if (room.IsFull)
            {
                Fail(peer, operation, ErrorCode.GameFull, "Game full");
            }
            else
            {
                Log(peer.UserId + " joined room " + name);
                room.Enter(peer, playerProperties, false);
            }
        }

        static void JoinRandom(PhotonPeer peer, Hashtable expected, byte maxPlayers, Hashtable playerProperties)
        {
            if (peer.Actor != null)
            {
                Fail(peer, "random", ErrorCode.OperationNotAllowedInCurrentState, "Already in a room.");
                return;
            }
            PhotonRoom room = rooms.Values.OrderBy(r => r.Seq).FirstOrDefault(r => r.IsVisible && r.IsOpen && !r.IsFull
                && (maxPlayers == 0 || r.MaxPlayers == maxPlayers)
                && (expected == null || expected.All(pair => Equals(r.Properties[pair.Key], pair.Value)))
                && r.Actors.All(a => a.UserId != peer.UserId));
            if (room == null)
            {
                Log(peer.UserId + " found no random room for " + Describe(expected));
                Fail(peer, "random", ErrorCode.NoRandomMatchFound, "No match found");
                return;
            }
            Log(peer.UserId + " joined random room " + room.Name);
            room.Enter(peer, playerProperties, false);
        }

        static void Fail(PhotonPeer peer, string operation, int code, string text)
        {
            peer.Send("failed", operation, code, text);
        }

        internal static void Remove(PhotonRoom room)
        {
            rooms.Remove(room.Name);
            Log("room " + room.Name + " closed");
        }

        /// <summary>Once a second: drops inactive players past their PlayerTtl and closes rooms empty past their EmptyRoomTtl.</summary>
        static void Sweep()
        {
            foreach (PhotonRoom room in rooms.Values.ToList())
            {
                room.Sweep();
            }
        }

        internal static string Describe(Hashtable table)
        {
            if (table == null)
            {
                return "{}";
            }
            return "{" + string.Join(", ", table.Select(pair => pair.Key + "=" + pair.Value)) + "}";
        }
    }

    /// <summary>One client connection, PUN ("game") or Chat ("chat"), known by the user id it connected with.</summary>
    internal sealed class PhotonPeer
    {
        readonly TcpClient client;

        public PhotonPeer(TcpClient client)
        {
            this.client = client;
            Stream = client.GetStream();
        }

        public NetworkStream Stream { get; private set; }
        public string Kind { get; set; }
        public string UserId { get; set; }
        public PhotonActor Actor { get; set; }
        public bool Closed { get; private set; }

        /// <summary>Called under PhotonServer.Gate; a failed write closes the connection.</summary>
        public void Send(params object[] message)
        {
            if (Closed)
            {
                return;
            }
            try
            {
                PhotonWire.WriteMessage(Stream, message);
            }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException || e is SocketException)
            {
                Close();
            }
        }

        public void Close()
        {
            Closed = true;
            client.Close();
        }
    }
}
