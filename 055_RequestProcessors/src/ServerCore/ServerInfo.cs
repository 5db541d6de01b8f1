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
        public SubSystemStates SubSystemStates { get; set; }
        public DateTime ServerLatestRecordTime { get; set; }
        public double ArchiveWriteBytesPerSecond { get; set; }
        public ServerStates ServerState { get; set; }
        public long TotalArchiveSizeInMb { get; set; }
    }

    /// <summary>The states of the server's subsystems by name ("True"/"False"); ArchiveOverload is the archive's.</summary>
    [Serializable]
    public class SubSystemStates : Dictionary<string, string>
    {
        public SubSystemStates()
        {
        }

        protected SubSystemStates(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }

        public bool ArchiveOverload => TryGetValue("ArchiveOverload", out var value) && bool.TryParse(value, out var on) && on;
    }

    /// <summary>Reads the drives' SMART states (HardDrivesSMART: one "drive: state" line each).</summary>
    public static class ServerInfoEvaluator
    {
        /// <summary>Null when no drive reported its state, else whether every drive reported OK.</summary>
        public static bool? IsSmartStatusOk(ServerInfo serverInfo)
        {
            var states = (serverInfo as ServerInfoEx)?.HardDrivesSMART;
            if (states == null || states.Count == 0)
                return null;
            return states.TrueForAll(state => state.EndsWith("OK", StringComparison.OrdinalIgnoreCase));
        }
    }
}
