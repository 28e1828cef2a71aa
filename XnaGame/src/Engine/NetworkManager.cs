using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;

namespace XnaGame.Engine
{
    /// <summary>
    /// This is a helper class for using the Xbox Live system. Its used to handle
    /// incoming connections, sessions, and messaging passing.
    /// </summary>
    public class NetworkManager
    {
        // We expect applications to call the Writer and Reader a lot, so we
        // just allocate them once and reuse them to keep garbage collection
        // down to a minimum.
        PacketWriter packetWriter = new PacketWriter();
        /// <summary>
        /// One reader is reused for every packet, so each packet's bytes must be fully read before
        /// the next ReceiveData call.
        /// </summary>
        PacketReader packetReader = new PacketReader();

        NetworkSession networkSession;

        /// <summary>
        /// These limits are passed to both Find and Create, so hosting and joining agree on session
        /// size.
        /// </summary>
        const int maxGamers = 4;
        const int maxLocalGamers = 4;

        string errorMessage;

        XnaGame _game;

        public NetworkManager(XnaGame game)
        {
            _game = game;
        }

        /// <summary>
        /// Shortened method to acquire local gamers of the current connection.
        /// May be null if one has not been established.
        /// </summary>
        public GamerCollection<LocalNetworkGamer> LocalGamers
        {
            get 
            {
                if (networkSession == null)
                    return null;

                return networkSession.LocalGamers;
            }
        }

        public GamerCollection<NetworkGamer> RemoteGamers
        {
            get
            {
                if (networkSession == null)
                    return null;

                return networkSession.RemoteGamers;
            }
        }
        /// <summary>
        /// Ends the network session and cleans it up. In theory, if the network
        /// session has disconnected, the system will handle this automatically.
        /// There is a bug in the live system that sometimes it does not clean
        /// the session properly and one must clean it manually so the app doesnt
        /// lock up leaving users with "unestablished connections".
        /// </summary>
        public void CloseSession()
        {
            // Throws if no session is open; callers must check for one before closing.
            networkSession.Dispose();
            networkSession = null;
        }

        /// <summary>
        /// Opens all available session and joins the first one it finds. Its then
        /// hooked into the system to process incoming and outgoing  messages.
        /// </summary>
        public bool JoinSession()
        {
            try
            {
                using (AvailableNetworkSessionCollection availableSessions =
                        NetworkSession.Find(NetworkSessionType.PlayerMatch, maxLocalGamers, null))
                {
                    if (availableSessions.Count == 0)
                    {
                        errorMessage = "No network sessions found.";
                        return false;
                    }

                    // Only the first session found is joined; there is no choice by ping or player
                    // count.
                    networkSession = NetworkSession.Join(availableSessions[0]);

                    // Events must be hooked after every Join or Create, because each call produces
                    // a new session object.
                    HookSessionEvents();

                    return true;
                }
            }
            catch (Exception e)
            {
                errorMessage = e.Message;
                return false;
            }
        }

        /// <summary>
        /// Logic update for this object.
        /// </summary>
        /// <param name="dt"></param>
        public void OnTick(TimeSpan dt)
        {
            if (networkSession != null)
            {
                // Update can raise SessionEnded, and its handler may close the session, so the
                // field is checked again right after.
                networkSession.Update();

                // Make sure the session has not ended.
                if (networkSession == null)
                    return;

                for (int i = 0; i < networkSession.LocalGamers.Count; i++)
                {
                    ReadIncomingPackets(networkSession.LocalGamers[i]);
                }
            }
        }

        /// <summary>
        /// Opens an available link and waits for gamers to join. False, with errorMessage set,
        /// when the session cannot be created.
        /// </summary>
        public bool CreateSession()
        {
            try
            {
                // Creating a new session overwrites any earlier one without disposing it.
                networkSession = NetworkSession.Create(NetworkSessionType.PlayerMatch, maxLocalGamers, maxGamers);

                HookSessionEvents();

                return true;
            }
            catch (Exception e)
            {
                errorMessage = e.Message;
                return false;
            }
        }

        public void SendNetworkMessage(NetworkGamer gamer, NetworkMessage m)
        {
            // Data is sent only when the given gamer is one of the local gamers; otherwise nothing
            // is sent. This throws if no session exists, because LocalGamers is then null.
            for (int i = 0; i < LocalGamers.Count; i++)
            {
                if (gamer == LocalGamers[i])
                {
                    // InOrder keeps messages in sequence without guaranteeing delivery.
                    LocalGamers[i].SendData(m.ToByteArray(), SendDataOptions.InOrder);
                    return;
                }
            }
        }

        /// <summary>
        /// Helper for reading incoming network packets.
        /// </summary>
        void ReadIncomingPackets(LocalNetworkGamer gamer)
        {
            // Keep reading as long as incoming packets are available.
            while (gamer.IsDataAvailable)
            {
                NetworkGamer sender;

                gamer.ReceiveData(packetReader, out sender);

                // Discard packets sent by local gamers: we already know their state!
                if (sender.IsLocal)
                    continue;

                // The whole packet is read as one message; the first byte selects the decoder,
                // matching the layout written by ToByteArray.
                byte[] localDat = packetReader.ReadBytes(packetReader.Length);

                if (localDat == null || localDat.Length == 0)
                    continue;

                switch (localDat[0])
                {
                    // 0x1 matches the footprint set by NetworkAvatarMessage.
                    case 0x1:
                        {
                            NetworkAvatarMessage m = new NetworkAvatarMessage();
                            try
                            {
                                m.FromByteArray(localDat);
                            }
                            catch (ArgumentException)
                            {
                                // A malformed avatar packet is dropped quietly instead of ending
                                // the read loop.
                                break;
                            }
                            _game.MultiPlayerMessageReceived(m, sender);
                            break;
                        }
                    // Packets with an unknown footprint are skipped so that newer message types do
                    // not break older clients.
                    default:
                        {
                            break;
                        }
                }
            }
        }

        public void HookSessionEvents()
        {
            networkSession.GamerJoined += _game.MultiPlayerSignIn;
            networkSession.SessionEnded += _game.MultiPlayerSessionEnded;
        }
    }
}
