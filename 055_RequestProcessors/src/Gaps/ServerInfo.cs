using Gardalor;
using Gardalor.Config;
using Gardalor.ClientServer;
using Gardalor.NewArchive;
using Gardalor.PluginsLicensing;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Archiving;
using Logging;
using System;
using System.Collections.Generic;

namespace ServerCore
{
    /// <summary>The server's state as its info answers carry it over the request port (binary serialized).</summary>
    [Serializable]
    public class ServerInfo
    {
        public bool IsErrorInDbSaving { get; set; }
        public bool IsErrorInFramesSaving { get; set; }
        public bool IsErrorInAllDrivesCorrupted { get; set; }
        public Dictionary<string, string> SubSystemStates { get; set; }
        public DateTime ServerLatestRecordTime { get; set; }
        public double ArchiveWriteBytesPerSecond { get; set; }
        public string ServerState { get; set; }
        public long TotalArchiveSizeInMb { get; set; }
    }
}
