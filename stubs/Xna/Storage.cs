// Stand-in for the XNA Framework 3.1: storage. The one device is always connected; a container is the
// folder SavedGames/<name> under the current directory.
using System;
using System.IO;

namespace Microsoft.Xna.Framework.Storage
{
    public class StorageDevice
    {
        internal StorageDevice() { }

        public bool IsConnected { get { return true; } }

        public StorageContainer OpenContainer(string titleName)
        {
            return new StorageContainer(this, titleName);
        }
    }

    public class StorageContainer : IDisposable
    {
        internal StorageContainer(StorageDevice device, string titleName)
        {
            StorageDevice = device;
            Path = System.IO.Path.Combine(Directory.GetCurrentDirectory(), "SavedGames", titleName);
            Directory.CreateDirectory(Path);
        }

        public string Path { get; private set; }
        public StorageDevice StorageDevice { get; private set; }

        public void Dispose() { }
    }
}
