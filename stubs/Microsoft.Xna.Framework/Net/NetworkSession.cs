// Stand-in for XNA Framework 3.1's network sessions: sessions live in this process, each Create or Join a view of one.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Microsoft.Xna.Framework.GamerServices;

namespace Microsoft.Xna.Framework.Net
{
    public enum NetworkSessionType
    {
        PlayerMatch = 2,
    }

    public enum SendDataOptions
    {
        InOrder = 2,
    }

    public sealed class NetworkSessionProperties
    {
    }

    /// <summary>
    /// One view of a session, as one console sees it: its own local gamers, and the other views'
    /// local gamers as remote gamers.
    /// </summary>
    public sealed class NetworkSession : IDisposable
    {
        /// <summary>The views of one session.</summary>
        internal sealed class Shared
        {
            internal NetworkSessionType Type;
            internal List<NetworkSession> Views = new List<NetworkSession>();
        }

        static readonly List<Shared> open = new List<Shared>();

        readonly Shared shared;
        readonly List<LocalNetworkGamer> local = new List<LocalNetworkGamer>();
        readonly List<NetworkGamer> remote = new List<NetworkGamer>();
        readonly Dictionary<LocalNetworkGamer, NetworkGamer> seen = new Dictionary<LocalNetworkGamer, NetworkGamer>();
        readonly List<NetworkGamer> announced = new List<NetworkGamer>();
        bool closed;

        NetworkSession(Shared session, int maxLocalGamers)
        {
            foreach (SignedInGamer g in Gamer.SignedInGamers)
                if (local.Count < maxLocalGamers)
                    local.Add(new LocalNetworkGamer(this, g));
            if (local.Count == 0)
                throw new InvalidOperationException("No gamer is signed in.");
            shared = session;
            shared.Views.Add(this);
            LocalGamers = new GamerCollection<LocalNetworkGamer>(local);
            RemoteGamers = new GamerCollection<NetworkGamer>(remote);
        }

        public GamerCollection<LocalNetworkGamer> LocalGamers { get; private set; }
        public GamerCollection<NetworkGamer> RemoteGamers { get; private set; }

        public event EventHandler<GamerJoinedEventArgs> GamerJoined;
        public event EventHandler<NetworkSessionEndedEventArgs> SessionEnded;

        /// <summary>Opens a session whose local gamers are the signed-in gamers.</summary>
        public static NetworkSession Create(NetworkSessionType sessionType, int maxLocalGamers, int maxGamers)
        {
            // maxGamers is ignored in this stub, so nothing caps how many views join; XNA limits
            // the session's gamers to it.
            Shared session = new Shared();
            session.Type = sessionType;
            NetworkSession view = new NetworkSession(session, maxLocalGamers);
            open.Add(session);
            return view;
        }

        public static AvailableNetworkSessionCollection Find(NetworkSessionType sessionType, int maxLocalGamers, NetworkSessionProperties searchProperties)
        {
            // Find sees only sessions opened in this process and ignores searchProperties, while
            // XNA searches the network and filters by those properties.
            List<AvailableNetworkSession> found = new List<AvailableNetworkSession>();
            foreach (Shared session in open)
                if (session.Type == sessionType)
                    found.Add(new AvailableNetworkSession(session, maxLocalGamers));
            return new AvailableNetworkSessionCollection(found);
        }

        /// <summary>A second view of the session, with the signed-in gamers as its local gamers.</summary>
        public static NetworkSession Join(AvailableNetworkSession availableSession)
        {
            if (!open.Contains(availableSession.Session))
                throw new InvalidOperationException("The session has ended.");
            return new NetworkSession(availableSession.Session, availableSession.MaxLocalGamers);
        }

        /// <summary>Raises SessionEnded once another view has left, else GamerJoined for each gamer not yet announced.</summary>
        public void Update()
        {
            if (closed)
                return;
            if (!open.Contains(shared))
            {
                closed = true;
                if (SessionEnded != null)
                    SessionEnded(this, new NetworkSessionEndedEventArgs());
                return;
            }
            foreach (NetworkSession view in shared.Views)
                if (view != this)
                    foreach (LocalNetworkGamer g in view.local)
                        SeenFromHere(g);
            List<NetworkGamer> all = new List<NetworkGamer>(local);
            all.AddRange(remote);
            foreach (NetworkGamer g in all)
                if (!announced.Contains(g))
                {
                    announced.Add(g);
                    if (GamerJoined != null)
                        GamerJoined(this, new GamerJoinedEventArgs(g));
                }
        }

        /// <summary>Leaves the session: it closes, and the other views end on their next Update.</summary>
        public void Dispose()
        {
            closed = true;
            shared.Views.Remove(this);
            // Any view leaving ends the session for every other view in this stub; in XNA a client
            // leaving does not end the session for the others.
            open.Remove(shared);
        }

        /// <summary>Another view's local gamer as this view sees it: a remote gamer.</summary>
        internal NetworkGamer SeenFromHere(LocalNetworkGamer gamer)
        {
            NetworkGamer g;
            if (!seen.TryGetValue(gamer, out g))
            {
                g = new NetworkGamer(gamer.Gamertag);
                seen[gamer] = g;
                remote.Add(g);
            }
            return g;
        }

        /// <summary>Queues the bytes for the local gamers of every other view.</summary>
        internal void Send(LocalNetworkGamer sender, byte[] data)
        {
            foreach (NetworkSession view in shared.Views)
                if (view != this)
                    foreach (LocalNetworkGamer g in view.local)
                        g.Inbox.Enqueue(new KeyValuePair<NetworkGamer, byte[]>(view.SeenFromHere(sender), (byte[])data.Clone()));
        }

        /// <summary>A new console: no session is open.</summary>
        internal static void CloseAll()
        {
            open.Clear();
        }
    }

    public class NetworkGamer : Gamer
    {
        internal NetworkGamer(string gamertag)
        {
            Gamertag = gamertag;
        }

        public bool IsLocal { get { return this is LocalNetworkGamer; } }
    }

    public sealed class LocalNetworkGamer : NetworkGamer
    {
        readonly NetworkSession session;
        internal readonly Queue<KeyValuePair<NetworkGamer, byte[]>> Inbox = new Queue<KeyValuePair<NetworkGamer, byte[]>>();

        internal LocalNetworkGamer(NetworkSession session, SignedInGamer gamer) : base(gamer.Gamertag)
        {
            this.session = session;
            SignedInGamer = gamer;
        }

        public SignedInGamer SignedInGamer { get; private set; }

        public bool IsDataAvailable { get { return Inbox.Count > 0; } }

        public void SendData(byte[] data, SendDataOptions options)
        {
            // The options are ignored and every packet is queued in send order, whereas XNA uses
            // them to choose reliable and ordered delivery.
            session.Send(this, data);
        }

        /// <summary>Hands out the oldest packet and its sender; returns its length.</summary>
        public int ReceiveData(PacketReader data, out NetworkGamer sender)
        {
            KeyValuePair<NetworkGamer, byte[]> packet = Inbox.Dequeue();
            sender = packet.Key;
            data.Load(packet.Value);
            return packet.Value.Length;
        }
    }

    public sealed class AvailableNetworkSession
    {
        internal readonly NetworkSession.Shared Session;
        internal readonly int MaxLocalGamers;

        internal AvailableNetworkSession(NetworkSession.Shared session, int maxLocalGamers)
        {
            Session = session;
            MaxLocalGamers = maxLocalGamers;
        }
    }

    public sealed class AvailableNetworkSessionCollection : ReadOnlyCollection<AvailableNetworkSession>, IDisposable
    {
        internal AvailableNetworkSessionCollection(IList<AvailableNetworkSession> list) : base(list) { }

        public void Dispose() { }
    }

    public class GamerJoinedEventArgs : EventArgs
    {
        internal GamerJoinedEventArgs(NetworkGamer gamer) { Gamer = gamer; }
        public NetworkGamer Gamer { get; private set; }
    }

    public class NetworkSessionEndedEventArgs : EventArgs
    {
        internal NetworkSessionEndedEventArgs() { }
    }

    /// <summary>
    /// This reader offers only Length and ReadBytes, unlike XNA's PacketReader, which derives from
    /// BinaryReader.
    /// </summary>
    public class PacketReader
    {
        byte[] data = new byte[0];
        int position;

        internal void Load(byte[] packet)
        {
            data = packet;
            position = 0;
        }

        /// <summary>The length of the packet last received.</summary>
        public int Length { get { return data.Length; } }

        public byte[] ReadBytes(int count)
        {
            byte[] bytes = new byte[Math.Min(count, data.Length - position)];
            Array.Copy(data, position, bytes, 0, bytes.Length);
            position += bytes.Length;
            return bytes;
        }
    }

    /// <summary>
    /// This writer has no members, unlike XNA's PacketWriter, which derives from BinaryWriter.
    /// </summary>
    public class PacketWriter
    {
    }
}
