// Stand-in for a Photon game-server room: its players (actors), properties, events and the hook for the room's server plugin.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using ExitGames.Client.Photon;

namespace GameServer
{
    /// <summary>
    /// Server code of a room, chosen by the first name in the client's RoomOptions.Plugins. Every call runs under PhotonServer.Gate.
    /// </summary>
    public interface IRoomPlugin
    {
        /// <summary>The room was just created; OnJoin for its creator follows.</summary>
        void OnCreate(PhotonRoom room);

        /// <summary>A player came in (rejoin: an inactive player came back); it already has the room's state.</summary>
        void OnJoin(PhotonRoom room, PhotonActor actor, bool rejoin);

        /// <summary>A player left for good, or became inactive (dropped, or LeaveRoom(true), with a PlayerTtl).</summary>
        void OnLeave(PhotonRoom room, PhotonActor actor, bool inactive);

        /// <summary>A client's RaiseEvent. Return true to pass it on to the others in the room as well.</summary>
        bool OnEvent(PhotonRoom room, PhotonActor sender, byte code, object data);
    }

    /// <summary>The plugins by name. A room whose plugin name is not registered runs without one.</summary>
    public static class RoomPlugins
    {
        static readonly Dictionary<string, Func<IRoomPlugin>> factories = new Dictionary<string, Func<IRoomPlugin>>();

        public static void Register(string name, Func<IRoomPlugin> create)
        {
            lock (PhotonServer.Gate)
            {
                factories[name] = create;
            }
        }

        internal static IRoomPlugin Create(string name)
        {
            Func<IRoomPlugin> create;
            if (name == null)
            {
                return null;
            }
            if (!factories.TryGetValue(name, out create))
            {
                PhotonServer.Log("no plugin registered as " + name + "; the room runs without one");
                return null;
            }
            return create();
        }
    }

    /// <summary>A player in a room.</summary>
    public class PhotonActor
    {
        internal PhotonActor(PhotonRoom room, int actorNr, string userId)
        {
            Room = room;
            ActorNr = actorNr;
            UserId = userId;
        }

        public PhotonRoom Room { get; private set; }
        public int ActorNr { get; private set; }
        public string UserId { get; private set; }
        public Hashtable Properties { get; } = new Hashtable();
        /// <summary>False while the player is away and keeps its place for ReJoinRoom.</summary>
        public bool IsActive
        {
            get { return Peer != null; }
        }

        internal PhotonPeer Peer { get; set; }
        internal long InactiveSince { get; set; }

        internal object[] Describe()
        {
            return new object[] { ActorNr, UserId, Properties, !IsActive };
        }
    }

    public class PhotonRoom
    {
        readonly List<PhotonActor> actors = new List<PhotonActor>();
        readonly List<RoomTimer> timers = new List<RoomTimer>();
        int lastActorNr;
        long emptySince;
        bool closed;

        internal PhotonRoom(string name, int seq, byte maxPlayers, int playerTtl, int emptyRoomTtl, bool visible, bool open,
            string pluginName, Hashtable properties)
        {
            Name = name;
            Seq = seq;
            MaxPlayers = maxPlayers;
            PlayerTtl = playerTtl;
            EmptyRoomTtl = emptyRoomTtl;
            IsVisible = visible;
            IsOpen = open;
            PluginName = pluginName;
            Properties.Merge(properties);
            Plugin = RoomPlugins.Create(pluginName);
        }

        public string Name { get; private set; }
        public byte MaxPlayers { get; private set; }
        public int PlayerTtl { get; private set; }
        public int EmptyRoomTtl { get; private set; }
        public bool IsVisible { get; set; }
        public bool IsOpen { get; set; }
        public string PluginName { get; private set; }
        public IRoomPlugin Plugin { get; private set; }
        /// <summary>The room's custom properties; change them with SetProperties so that the players hear of it.</summary>
        public Hashtable Properties { get; } = new Hashtable();
        /// <summary>Every player with a place, active or not, in the order they came.</summary>
        public IReadOnlyList<PhotonActor> Actors
        {
            get { return actors; }
        }

        internal int Seq { get; private set; }

        internal bool IsFull
        {
            get { return MaxPlayers > 0 && actors.Count >= MaxPlayers; }
        }

        public PhotonActor FindActor(int actorNr)
        {
            return actors.FirstOrDefault(a => a.ActorNr == actorNr);
        }

        /// <summary>Sends an event to one player, from the server (sender 0); nothing if the player is inactive.</summary>
        public void SendEvent(PhotonActor to, byte code, object data)
        {
            if (to.Peer != null)
            {
                to.Peer.Send("event", code, data, 0);
            }
        }

        /// <summary>Sends an event from the server (sender 0) to every active player.</summary>
        public void SendEventToAll(byte code, object data)
        {
            foreach (PhotonActor actor in actors)
            {
                SendEvent(actor, code, data);
            }
        }

        /// <summary>Stores the changes (a null value removes the key) and tells every active player.</summary>
        public void SetProperties(Hashtable changes)
        {
            Properties.Merge(changes);
            SendToActive(null, "roomProps", changes);
        }

        public void SetPlayerProperties(PhotonActor actor, Hashtable changes)
        {
            actor.Properties.Merge(changes);
            SendToActive(null, "playerProps", actor.ActorNr, changes);
        }

        /// <summary>
        /// Calls back under PhotonServer.Gate after dueMs, then every repeatMs if that is above 0, until disposed or the room
        /// closes.
        /// </summary>
        public IDisposable SetTimer(Action callback, int dueMs, int repeatMs = 0)
        {
            RoomTimer timer = new RoomTimer(this, callback, repeatMs);
            timers.Add(timer);
            timer.Start(dueMs);
            return timer;
        }

        internal void Enter(PhotonPeer peer, Hashtable playerProperties, bool created)
        {
            PhotonActor actor = new PhotonActor(this, ++lastActorNr, peer.UserId);
            actor.Properties.Merge(playerProperties);
            actor.Peer = peer;
            peer.Actor = actor;
            actors.Add(actor);
            peer.Send("joined", Name, Properties, MaxPlayers, IsVisible, IsOpen, actor.ActorNr,
                actors.Select(a => (object)a.Describe()).ToArray(), created, PhotonServer.ServerTimestamp);
            SendToActive(actor, "playerJoined", actor.Describe());
            if (created)
            {
                CallPlugin(() => Plugin.OnCreate(this));
            }
            CallPlugin(() => Plugin.OnJoin(this, actor, false));
        }

        internal void Rejoin(PhotonPeer peer, PhotonActor actor, Hashtable playerProperties)
        {
            actor.Properties.Merge(playerProperties);
            actor.Peer = peer;
            peer.Actor = actor;
            peer.Send("joined", Name, Properties, MaxPlayers, IsVisible, IsOpen, actor.ActorNr,
                actors.Select(a => (object)a.Describe()).ToArray(), false, PhotonServer.ServerTimestamp);
            SendToActive(actor, "playerJoined", actor.Describe());
            CallPlugin(() => Plugin.OnJoin(this, actor, true));
        }

        internal void Leave(PhotonActor actor, bool becomeInactive)
        {
            bool inactive = becomeInactive && PlayerTtl != 0;
            PhotonServer.Log(actor.UserId + (inactive ? " went inactive in room " : " left room ") + Name);
            actor.Peer.Actor = null;
            actor.Peer = null;
            actor.InactiveSince = Environment.TickCount64;
            if (!inactive)
            {
                actors.Remove(actor);
            }
            SendToActive(null, "playerLeft", actor.ActorNr, inactive);
            CallPlugin(() => Plugin.OnLeave(this, actor, inactive));
            if (!closed && actors.All(a => !a.IsActive))
            {
                emptySince = Environment.TickCount64;
                if (EmptyRoomTtl <= 0)
                {
                    Close();
                }
            }
        }

        internal void ClientEvent(PhotonActor sender, byte code, object data)
        {
            bool passOn = true;
            if (Plugin != null)
            {
                CallPlugin(() => passOn = Plugin.OnEvent(this, sender, code, data));
            }
            if (passOn)
            {
                SendToActive(sender, "event", code, data, sender.ActorNr);
            }
        }

        internal void Sweep()
        {
            long now = Environment.TickCount64;
            foreach (PhotonActor actor in actors.Where(a => !a.IsActive && PlayerTtl > 0 && now - a.InactiveSince >= PlayerTtl).ToList())
            {
                actors.Remove(actor);
                SendToActive(null, "playerLeft", actor.ActorNr, false);
            }
            if (actors.All(a => !a.IsActive) && now - emptySince >= EmptyRoomTtl)
            {
                Close();
            }
        }

        void Close()
        {
            closed = true;
            foreach (RoomTimer timer in timers.ToList())
            {
                timer.Dispose();
            }
            PhotonServer.Remove(this);
        }

        void SendToActive(PhotonActor except, params object[] message)
        {
            foreach (PhotonActor actor in actors)
            {
                if (actor != except && actor.Peer != null)
                {
                    actor.Peer.Send(message);
                }
            }
        }

        void CallPlugin(Action call)
        {
            if (Plugin == null)
            {
                return;
            }
            try
            {
                call();
            }
            catch (Exception e)
            {
                PhotonServer.Log("plugin " + PluginName + " in room " + Name + " failed: " + e);
            }
        }

        sealed class RoomTimer : IDisposable
        {
            readonly PhotonRoom room;
            readonly Action callback;
            readonly int repeatMs;
            readonly Timer timer;
            bool disposed;

            public RoomTimer(PhotonRoom room, Action callback, int repeatMs)
            {
                this.room = room;
                this.callback = callback;
                this.repeatMs = repeatMs;
                timer = new Timer(_ => Fire());
            }

            public void Start(int dueMs)
            {
                timer.Change(Math.Max(0, dueMs), repeatMs > 0 ? repeatMs : Timeout.Infinite);
            }

            void Fire()
            {
                lock (PhotonServer.Gate)
                {
                    if (disposed || room.closed)
                    {
                        return;
                    }
                    if (repeatMs <= 0)
                    {
                        Dispose();
                    }
                    room.CallPlugin(callback);
                }
            }

            public void Dispose()
            {
                lock (PhotonServer.Gate)
                {
                    disposed = true;
                    timer.Dispose();
                    room.timers.Remove(this);
                }
            }
        }
    }
}
