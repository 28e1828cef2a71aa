// Stand-in for XNA Framework 3.1's StorageDevice and StorageContainer: folders under SavedGames in the current directory.
using System.IO;

namespace Microsoft.Xna.Framework.Storage
{
    public sealed class StorageDevice
    {
        internal StorageDevice() { }

        public bool IsConnected { get { return true; } }

        /// <summary>Opens the title's folder SavedGames/titleName, making it if needed.</summary>
        public StorageContainer OpenContainer(string titleName)
        {
            return new StorageContainer(System.IO.Path.Combine(Directory.GetCurrentDirectory(), "SavedGames", titleName));
        }
    }

    public sealed class StorageContainer
    {
        internal StorageContainer(string path)
        {
            Directory.CreateDirectory(path);
            Path = path;
        }

        public string Path { get; private set; }
    }
}
