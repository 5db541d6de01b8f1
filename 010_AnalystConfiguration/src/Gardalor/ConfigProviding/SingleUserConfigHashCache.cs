using System;
using System.Collections.Generic;
using System.IO;

namespace Gardalor.ConfigProviding
{
    /// <summary>
    /// The per-user config hashes this server computed, one small file per config and user under
    /// UserConfigHashes in the data directory, so they survive a restart; ClearCache drops them all
    /// (the config changed).
    /// </summary>
    [Serializable]

    public class SingleUserConfigHashCache
    {
        private readonly object _sync = new object();

        public SingleUserConfigHashCache()
        {
        }

        public SingleUserConfigHashCache(string getDataDirectory)
        {
            GetDataDirectory = getDataDirectory;
        }

        public string GetDataDirectory { get; set; }

        private string Folder => Path.Combine(GetDataDirectory ?? Path.GetTempPath(), "UserConfigHashes");

        private string FileOf(Guid configId, Guid userId) => Path.Combine(Folder, configId.ToString("N") + "_" + userId.ToString("N"));

        /// <summary>The stored hash, or null when there is none.</summary>
        public string GetConfigHash(Guid configId, Guid id)
        {
            lock (_sync)
            {
                var file = FileOf(configId, id);
                return File.Exists(file) ? File.ReadAllText(file) : null;
            }
        }

        public void SaveConfigHash(string hash, Guid id, Guid id2)
        {
            lock (_sync)
            {
                Directory.CreateDirectory(Folder);
                File.WriteAllText(FileOf(id, id2), hash ?? string.Empty);
            }
        }

        public void ClearCache()
        {
            lock (_sync)
                if (Directory.Exists(Folder))
                    Directory.Delete(Folder, true);
        }
    }
}
