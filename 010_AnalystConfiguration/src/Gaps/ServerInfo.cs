using System;
using System.Collections.Generic;

namespace Gardalor.ClientServer.RemoteClientControl
{
    [Serializable]

    public class ServerInfo
    {
        // <gen>
        public DateTime ServerLatestRecordTime { get; set; }
        public string ServerVersion { get; set; }
        public object MacroscopEdition { get; set; }
        public object ServerState { get; set; }
        public object TotalArchiveSizeInMb { get; set; }
        public object ArchiveWriteBytesPerSecond { get; set; }
        public DateTime ServerInitTime { get; set; }
        public PerformServerInfo PerformServerInfo { get; set; }
        public bool IsReplicationServer { get; set; }
        public List<object> HardDrivesSMART { get; set; }
        public object UnavailableConfigSynchronization { get; set; }
        public bool IsErrorInDbSaving { get; set; }
        public bool IsErrorInFramesSaving { get; set; }
        public bool IsErrorInAllDrivesCorrupted { get; set; }
        public SubSystemStates SubSystemStates { get; set; }
        public bool ServerProblem { get; set; }
        public bool IsReservedModeActivated { get; set; }
        // </gen>
    }
}
