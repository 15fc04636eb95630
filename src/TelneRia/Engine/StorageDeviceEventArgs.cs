/*
 * Event argument types that carry a storage device selector response and a flag saying whether to
 * prompt for a device.
 */
using System;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace TelneRia.Engine
{
    public class StorageDeviceEventArgs : EventArgs
    {
        public StorageDeviceSelectorEventResponse EventResponse { get; set; }
    }
    public class StorageDevicePromptEventArgs : EventArgs
    {
        public bool PromptForDevice { get; set; }
    }
}
