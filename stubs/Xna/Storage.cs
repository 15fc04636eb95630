// Stand-in for the XNA Framework 3.1, not the library: one storage device whose containers are
// real folders under $XNA_STORAGE_ROOT, or ~/.xna-standin/storage where that is not set.
using System;
using System.IO;

namespace Microsoft.Xna.Framework.Storage
{
    public class StorageDevice
    {
        internal static StorageDevice mDevice = new StorageDevice();

        StorageDevice()
        {
        }

        public bool IsConnected
        {
            get { return true; }
        }

        /// <summary>
        /// Creates the folder &lt;root&gt;/&lt;titleName&gt; if needed; the root is read again at
        /// each open.
        /// </summary>
        public StorageContainer OpenContainer(string titleName)
        {
            string mRoot = Environment.GetEnvironmentVariable("XNA_STORAGE_ROOT");
            if (string.IsNullOrEmpty(mRoot))
            {
                string mHome = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
                mRoot = System.IO.Path.Combine(mHome, ".xna-standin", "storage");
            }
            string mPath = System.IO.Path.Combine(mRoot, titleName);
            Directory.CreateDirectory(mPath);
            return new StorageContainer(mPath);
        }
    }

    public class StorageContainer : IDisposable
    {
        string mPath;

        internal StorageContainer(string path)
        {
            mPath = path;
        }

        public string Path
        {
            get { return mPath; }
        }

        /// <summary>
        /// Closes the container; nothing is held open, and the folder and its files stay.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
