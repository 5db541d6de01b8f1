using System;

namespace Gardalor.Archiving
{
    /// <summary>
    /// How the archive reaches the Firebird server of its event databases.
    /// </summary>
    [Serializable]
    public class FirebirdConfig
    {
        public string Ip { get; set; } = "127.0.0.1";

        public int Port { get; set; } = 3050;

        public string User { get; set; } = "SYSDBA";

        public string Password { get; set; }

        /// <summary>
        /// The databases are files of this machine (the server opens them by their full path).
        /// </summary>
        public bool IsLocalDatabaseStorage { get; set; } = true;

        public bool IsEmbedded { get; set; }

        /// <summary>
        /// Folder of the databases on a remote server.
        /// </summary>
        public string DatabaseStoragePath { get; set; }

        public int ConnectionTimeoutSeconds { get; set; } = 15;

        public int ConnectionLifeTimeSeconds { get; set; }

        public bool Pooling { get; set; } = true;

        public int MinPoolSize { get; set; }

        public int MaxPoolSize { get; set; } = 50;

        public bool DisableForOldVersion { get; set; }

        /// <summary>
        /// Folder of the Firebird tools (nbackup, gbak, gfix); empty means the tools are found on
        /// the PATH.
        /// </summary>
        public string ToolsPath { get; set; }
    }
}
