using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Storage;

namespace TelneRia.Engine
{
    /// <summary>
    /// Keeps the storage device the player chose. A prompt waits until the Guide is free, then
    /// shows the Guide's device selector; a cancelled selector or a lost device raises an event
    /// whose EventResponse decides whether the selector is shown again.
    /// </summary>
    public class StorageDeviceManager : GameComponent
    {
        public event EventHandler<StorageDeviceEventArgs> DeviceSelectorCanceled;
        public event EventHandler<StorageDeviceEventArgs> DeviceDisconnected;

        StorageDevice mDevice;
        PlayerIndex mPlayerToPrompt = PlayerIndex.One;
        bool mShowSelector;

        public StorageDevice Device
        {
            get { return mDevice; }
        }

        public PlayerIndex PlayerToPrompt
        {
            get { return mPlayerToPrompt; }
            set { mPlayerToPrompt = value; }
        }

        public StorageDeviceManager(Game mGame)
            : base(mGame)
        {
        }

        /// <summary>
        /// Asks for the selector; it is shown on this or a later Update, once the Guide is closed.
        /// </summary>
        public void PromptForDevice()
        {
            mShowSelector = true;
            ShowSelector();
        }

        public override void Update(GameTime mGameTime)
        {
            // A device that stops being connected is dropped before its owner hears of it.
            if (mDevice != null && !mDevice.IsConnected)
            {
                mDevice = null;
                Respond(DeviceDisconnected);
            }

            ShowSelector();

            base.Update(mGameTime);
        }

        void ShowSelector()
        {
            if (mShowSelector && !Guide.IsVisible)
            {
                mShowSelector = false;
                Guide.BeginShowStorageDeviceSelector(mPlayerToPrompt, SelectorClosed, null);
            }
        }

        void SelectorClosed(IAsyncResult mResult)
        {
            // A null device means the player cancelled the selector.
            mDevice = Guide.EndShowStorageDeviceSelector(mResult);
            if (mDevice == null)
            {
                Respond(DeviceSelectorCanceled);
            }
        }

        /// <summary>
        /// Raises the event; without a handler, or with a None response, nothing follows.
        /// Prompt and Force both show the selector again.
        /// </summary>
        void Respond(EventHandler<StorageDeviceEventArgs> mEvent)
        {
            StorageDeviceEventArgs mArgs = new StorageDeviceEventArgs();
            mArgs.EventResponse = StorageDeviceSelectorEventResponse.None;
            if (mEvent != null)
            {
                mEvent(this, mArgs);
            }
            if (mArgs.EventResponse != StorageDeviceSelectorEventResponse.None)
            {
                mShowSelector = true;
            }
        }
    }
}
