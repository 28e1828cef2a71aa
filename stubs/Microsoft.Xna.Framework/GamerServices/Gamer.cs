// Stand-in for XNA Framework 3.1's Gamer, SignedInGamer, GamerCollection and the sign-in events: gamers signed in by the pad session.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Microsoft.Xna.Framework.GamerServices
{
    public abstract class Gamer
    {
        internal static readonly List<SignedInGamer> signedIn = new List<SignedInGamer>();
        static readonly SignedInGamerCollection signedInGamers = new SignedInGamerCollection(signedIn);

        public string Gamertag { get; internal set; }
        public object Tag { get; set; }

        /// <summary>The gamers signed in now, in pad order.</summary>
        public static SignedInGamerCollection SignedInGamers { get { return signedInGamers; } }
    }

    public class GamerCollection<T> : ReadOnlyCollection<T> where T : Gamer
    {
        internal GamerCollection(List<T> list) : base(list) { }
    }

    public sealed class SignedInGamerCollection : GamerCollection<SignedInGamer>
    {
        internal SignedInGamerCollection(List<SignedInGamer> list) : base(list) { }

        /// <summary>The gamer signed in on that pad, or null.</summary>
        public SignedInGamer this[PlayerIndex index]
        {
            get
            {
                foreach (SignedInGamer g in this)
                    if (g.PlayerIndex == index)
                        return g;
                return null;
            }
        }
    }

    public sealed class SignedInGamer : Gamer
    {
        SignedInGamer(PlayerIndex index, string gamertag)
        {
            PlayerIndex = index;
            Gamertag = gamertag;
            // The avatar comes from the gamertag alone. In XNA it is the avatar saved in that
            // gamer's profile.
            Avatar = AvatarDescription.FromName(gamertag);
        }

        public PlayerIndex PlayerIndex { get; private set; }
        public AvatarDescription Avatar { get; private set; }

        public static event EventHandler<SignedInEventArgs> SignedIn;
        public static event EventHandler<SignedOutEventArgs> SignedOut;

        /// <summary>The pad session's `signin`: a gamer already on that pad signs out first.</summary>
        internal static void SignIn(PlayerIndex index, string gamertag)
        {
            SignOut(index);
            SignedInGamer g = new SignedInGamer(index, gamertag);
            List<SignedInGamer> list = signedIn;
            int at = 0;
            while (at < list.Count && list[at].PlayerIndex < index)
                at++;
            list.Insert(at, g);
            if (SignedIn != null)
                SignedIn(null, new SignedInEventArgs(g));
        }

        internal static void SignOut(PlayerIndex index)
        {
            SignedInGamer g = SignedInGamers[index];
            if (g == null)
                return;
            signedIn.Remove(g);
            if (SignedOut != null)
                SignedOut(null, new SignedOutEventArgs(g));
        }

        /// <summary>A new console: nobody signed in, no handlers, no open network session.</summary>
        internal static void ResetAll()
        {
            signedIn.Clear();
            SignedIn = null;
            SignedOut = null;
            Net.NetworkSession.CloseAll();
        }
    }

    public class SignedInEventArgs : EventArgs
    {
        public SignedInEventArgs(SignedInGamer gamer) { Gamer = gamer; }
        public SignedInGamer Gamer { get; private set; }
    }

    public class SignedOutEventArgs : EventArgs
    {
        public SignedOutEventArgs(SignedInGamer gamer) { Gamer = gamer; }
        public SignedInGamer Gamer { get; private set; }
    }

    public class GamerServicesComponent : GameComponent
    {
        /// <summary>
        /// This component does nothing here. In XNA it starts gamer services and updates them each
        /// frame.
        /// </summary>
        public GamerServicesComponent(Game game) : base(game) { }
    }
}
