// Replacement for XNA's Microsoft.Xna.Framework.Storage, which MonoGame does not have.
// There is no device to choose, so the selector completes at once; each container is a real
// folder on disk under StorageDevice.RootPath (by default the user's local application data,
// SavedGames/<container>). Only the members that the save and load code calls are here.
using System;
using System.IO;
using System.Threading.Tasks;
using Microsoft.Xna.Framework;

namespace Microsoft.Xna.Framework.Storage
{
    public sealed class StorageDevice
    {
        /// <summary>
        /// The folder that holds every container; a test may point it at a folder of its own.
        /// </summary>
        public static string RootPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "SavedGames");

        /// <summary>
        /// Chooses the device for a player. There is only the disk, so the result is completed
        /// when it is returned.
        /// </summary>
        public static IAsyncResult BeginShowSelector(PlayerIndex player, AsyncCallback callback, object state)
        {
            Task<StorageDevice> task = Task.FromResult(new StorageDevice());
            if (callback != null)
            {
                callback(task);
            }
            return task;
        }

        public static StorageDevice EndShowSelector(IAsyncResult result)
        {
            return ((Task<StorageDevice>)result).Result;
        }

        public IAsyncResult BeginOpenContainer(string displayName, AsyncCallback callback, object state)
        {
            Task<StorageContainer> task = Task.FromResult(new StorageContainer(Path.Combine(RootPath, displayName)));
            if (callback != null)
            {
                callback(task);
            }
            return task;
        }

        public StorageContainer EndOpenContainer(IAsyncResult result)
        {
            return ((Task<StorageContainer>)result).Result;
        }
    }

    public sealed class StorageContainer : IDisposable
    {
        private readonly string path;

        internal StorageContainer(string path)
        {
            this.path = path;
            Directory.CreateDirectory(path);
        }

        public bool FileExists(string file)
        {
            return File.Exists(Path.Combine(path, file));
        }

        public Stream OpenFile(string file, FileMode fileMode)
        {
            return File.Open(Path.Combine(path, file), fileMode);
        }

        public Stream CreateFile(string file)
        {
            return File.Create(Path.Combine(path, file));
        }

        public void Dispose()
        {
        }
    }
}
