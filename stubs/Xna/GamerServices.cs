// Stand-in for the XNA Framework 3.1, not the library: sign-in of LIVE profiles kept in memory and a
// marketplace that sells nothing. The Guide never shows, and the game is in trial mode unless a test
// says otherwise.
using System;
using System.Collections.Generic;
using System.Threading;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;

namespace Microsoft.Xna.Framework.GamerServices
{
    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game)
            : base(game)
        {
        }
    }

    public static class Guide
    {
        static bool mSimulateTrialMode = true;

        /// <summary>
        /// True unless a test sets it to false; the program never sets it.
        /// </summary>
        public static bool SimulateTrialMode
        {
            get { return mSimulateTrialMode; }
            set { mSimulateTrialMode = value; }
        }

        public static bool IsTrialMode
        {
            get { return mSimulateTrialMode; }
        }

        public static bool IsVisible
        {
            get { return false; }
        }

        /// <summary>
        /// Says whom it opened for and buys nothing: trial mode stays on.
        /// </summary>
        public static void ShowMarketplace(PlayerIndex player)
        {
            string mName = "PlayerIndex " + player;
            SignedInGamer mGamer = Gamer.SignedInGamers.Find(player);
            if (mGamer != null)
            {
                mName = mGamer.Gamertag;
            }
            Console.WriteLine("marketplace: opened for " + mName + "; nothing bought");
        }

        /// <summary>
        /// Signs in a profile on LIVE on the first PlayerIndex without one; with all four signed
        /// in it does nothing.
        /// </summary>
        public static void ShowSignIn(int paneCount, bool onlineOnly)
        {
            Gamer.SignInFirstFreePlayer();
        }

        /// <summary>
        /// Hands back the one storage device at once: the result is already complete and the
        /// callback, if any, has run before this returns.
        /// </summary>
        public static IAsyncResult BeginShowStorageDeviceSelector(PlayerIndex player, AsyncCallback callback, object state)
        {
            IAsyncResult mResult = new StorageDeviceSelectorResult(state);
            if (callback != null)
            {
                callback(mResult);
            }
            return mResult;
        }

        public static StorageDevice EndShowStorageDeviceSelector(IAsyncResult result)
        {
            return StorageDevice.mDevice;
        }

        class StorageDeviceSelectorResult : IAsyncResult
        {
            object mAsyncState;
            WaitHandle mWaitHandle = new ManualResetEvent(true);

            public StorageDeviceSelectorResult(object asyncState)
            {
                mAsyncState = asyncState;
            }

            public object AsyncState
            {
                get { return mAsyncState; }
            }

            public WaitHandle AsyncWaitHandle
            {
                get { return mWaitHandle; }
            }

            public bool CompletedSynchronously
            {
                get { return true; }
            }

            public bool IsCompleted
            {
                get { return true; }
            }
        }
    }

    public abstract class Gamer
    {
        static SignedInGamerCollection mSignedInGamers = new SignedInGamerCollection();

        string mGamertag;

        internal Gamer(string gamertag)
        {
            mGamertag = gamertag;
        }

        /// <summary>
        /// The same SignedInGamer objects every time, in sign-in order.
        /// </summary>
        public static SignedInGamerCollection SignedInGamers
        {
            get { return mSignedInGamers; }
        }

        public string Gamertag
        {
            get { return mGamertag; }
        }

        internal static void SignInFirstFreePlayer()
        {
            for (PlayerIndex mPlayer = PlayerIndex.One; mPlayer <= PlayerIndex.Four; mPlayer++)
            {
                if (mSignedInGamers.Find(mPlayer) == null)
                {
                    mSignedInGamers.Add(new SignedInGamer(mPlayer));
                    return;
                }
            }
        }
    }

    /// <summary>
    /// A profile on LIVE named Player1 to Player4 after its PlayerIndex.
    /// </summary>
    public class SignedInGamer : Gamer
    {
        PlayerIndex mPlayerIndex;
        GamerPrivileges mPrivileges = new GamerPrivileges();
        GamerProfile mProfile = new GamerProfile();

        internal SignedInGamer(PlayerIndex playerIndex)
            : base("Player" + ((int)playerIndex + 1))
        {
            mPlayerIndex = playerIndex;
        }

        public PlayerIndex PlayerIndex
        {
            get { return mPlayerIndex; }
        }

        public bool IsSignedInToLive
        {
            get { return true; }
        }

        public GamerPrivileges Privileges
        {
            get { return mPrivileges; }
        }

        public GamerProfile GetProfile()
        {
            return mProfile;
        }
    }

    public class SignedInGamerCollection
    {
        List<SignedInGamer> mGamers = new List<SignedInGamer>();

        internal SignedInGamerCollection()
        {
        }

        public int Count
        {
            get { return mGamers.Count; }
        }

        public SignedInGamer this[int index]
        {
            get { return mGamers[index]; }
        }

        /// <summary>
        /// The gamer signed in on that PlayerIndex, or null.
        /// </summary>
        internal SignedInGamer Find(PlayerIndex playerIndex)
        {
            for (int i = 0; i < mGamers.Count; i++)
            {
                if (mGamers[i].PlayerIndex == playerIndex)
                {
                    return mGamers[i];
                }
            }
            return null;
        }

        internal void Add(SignedInGamer gamer)
        {
            mGamers.Add(gamer);
        }
    }

    public class GamerPrivileges
    {
        internal GamerPrivileges()
        {
        }

        public bool AllowPurchaseContent
        {
            get { return true; }
        }
    }

    public class GamerProfile
    {
        Texture2D mGamerPicture = new Texture2D("GamerPicture", 64, 64);

        internal GamerProfile()
        {
        }

        /// <summary>
        /// A blank 64x64 placeholder named GamerPicture.
        /// </summary>
        public Texture2D GamerPicture
        {
            get { return mGamerPicture; }
        }
    }
}
