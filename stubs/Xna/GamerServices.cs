// Stand-in for the XNA Framework 3.1: Xbox LIVE sign-in and marketplace, which are not rebuilt. Nobody
// is signed in, the guide only prints what it was asked, and the game is unpaid on every start:
// IsTrialMode is SimulateTrialMode, which starts true and which only a test's own code may set.
using System;
using System.Collections.Generic;
using System.Threading;
using Microsoft.Xna.Framework.Storage;

namespace Microsoft.Xna.Framework.GamerServices
{
    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game) : base(game) { }
    }

    public class GamerPrivileges
    {
        internal GamerPrivileges() { }

        public bool AllowPurchaseContent { get { return false; } }
    }

    public abstract class Gamer
    {
        static readonly SignedInGamerCollection signedInGamers = new SignedInGamerCollection();

        public static SignedInGamerCollection SignedInGamers { get { return signedInGamers; } }
    }

    public class SignedInGamer : Gamer
    {
        internal SignedInGamer() { }

        public GamerPrivileges Privileges { get { return new GamerPrivileges(); } }
    }

    public class SignedInGamerCollection
    {
        internal SignedInGamerCollection() { }

        /// <summary>
        /// Nobody is signed in on any controller.
        /// </summary>
        public SignedInGamer this[PlayerIndex index] { get { return null; } }
    }

    public static class Guide
    {
        class SelectorResult : IAsyncResult
        {
            public AsyncCallback Callback;
            public object AsyncState { get; set; }
            public WaitHandle AsyncWaitHandle { get { return null; } }
            public bool CompletedSynchronously { get { return false; } }
            public bool IsCompleted { get; set; }
        }

        static readonly StorageDevice device = new StorageDevice();
        static readonly List<SelectorResult> pending = new List<SelectorResult>();

        static Guide()
        {
            SimulateTrialMode = true;
        }

        public static bool SimulateTrialMode { get; set; }
        public static bool IsTrialMode { get { return SimulateTrialMode; } }
        public static bool IsVisible { get { return false; } }

        public static void ShowSignIn(int paneCount, bool onlineOnly)
        {
            StandIn.Print("guide", "ShowSignIn");
        }

        public static void ShowMarketplace(PlayerIndex player)
        {
            StandIn.Print("guide", "ShowMarketplace");
        }

        /// <summary>
        /// The selector answers on the next frame, from the game loop, with the one device.
        /// </summary>
        public static IAsyncResult BeginShowStorageDeviceSelector(AsyncCallback callback, object state)
        {
            SelectorResult result = new SelectorResult { Callback = callback, AsyncState = state };
            lock (pending)
            {
                pending.Add(result);
            }
            return result;
        }

        public static StorageDevice EndShowStorageDeviceSelector(IAsyncResult result)
        {
            return device;
        }

        /// <summary>
        /// Drops the questions a game that has stopped left unanswered.
        /// </summary>
        internal static void Reset()
        {
            lock (pending)
            {
                pending.Clear();
            }
        }

        internal static void AnswerPending()
        {
            List<SelectorResult> answers;
            lock (pending)
            {
                answers = new List<SelectorResult>(pending);
                pending.Clear();
            }
            foreach (SelectorResult result in answers)
            {
                result.IsCompleted = true;
                result.Callback(result);
            }
        }
    }
}
