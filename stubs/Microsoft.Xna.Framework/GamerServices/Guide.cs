// Stand-in for XNA Framework 3.1's Guide: sign-in, marketplace and storage selector print what they would show; trial is simulated.
using System;
using System.Threading;
using Microsoft.Xna.Framework.Storage;

namespace Microsoft.Xna.Framework.GamerServices
{
    public static class Guide
    {
        static bool simulateTrialMode = true;
        static readonly StorageDevice device = new StorageDevice();

        /// <summary>Starts true (unpaid); only a test's own code sets it false.</summary>
        public static bool SimulateTrialMode
        {
            get { return simulateTrialMode; }
            set { simulateTrialMode = value; }
        }

        public static bool IsTrialMode { get { return simulateTrialMode; } }

        /// <summary>Never open: each Guide call completes at once.</summary>
        public static bool IsVisible { get { return false; } }

        /// <summary>The gamer signs in with the pad session's `signin`.</summary>
        public static void ShowSignIn(int paneCount, bool onlineOnly)
        {
            Console.WriteLine("guide sign-in");
        }

        /// <summary>Sells nothing: trial mode stays as it is.</summary>
        public static void ShowMarketplace(PlayerIndex player)
        {
            Console.WriteLine("guide marketplace " + player);
        }

        /// <summary>Chooses the one storage device at once.</summary>
        public static IAsyncResult BeginShowStorageDeviceSelector(AsyncCallback callback, object state)
        {
            Console.WriteLine("guide storage");
            IAsyncResult result = new Completed(state);
            if (callback != null)
                callback(result);
            return result;
        }

        public static StorageDevice EndShowStorageDeviceSelector(IAsyncResult result)
        {
            return device;
        }

        sealed class Completed : IAsyncResult
        {
            readonly object state;
            public Completed(object state) { this.state = state; }
            public object AsyncState { get { return state; } }
            public WaitHandle AsyncWaitHandle { get { return new ManualResetEvent(true); } }
            public bool CompletedSynchronously { get { return true; } }
            public bool IsCompleted { get { return true; } }
        }
    }
}
