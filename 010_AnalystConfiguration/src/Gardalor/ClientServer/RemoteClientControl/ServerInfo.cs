using AppEnvironment;
using System;
using System.Collections.Generic;

namespace Gardalor.ClientServer.RemoteClientControl
{
    [Serializable]

    public class ServerInfo
    {
        public DateTime ServerLatestRecordTime { get; set; }
        public string ServerVersion { get; set; }
        public dynamic MacroscopEdition { get; set; }
        public dynamic ServerState { get; set; }
        public dynamic TotalArchiveSizeInMb { get; set; }
        public dynamic ArchiveWriteBytesPerSecond { get; set; }
        public DateTime ServerInitTime { get; set; }
        public PerformServerInfo PerformServerInfo { get; set; }
        public bool IsReplicationServer { get; set; }
        public List<dynamic> HardDrivesSMART { get; set; }
        public dynamic UnavailableConfigSynchronization { get; set; }
        public bool IsErrorInDbSaving { get; set; }
        public bool IsErrorInFramesSaving { get; set; }
        public bool IsErrorInAllDrivesCorrupted { get; set; }
        public SubSystemStates SubSystemStates { get; set; }
        public ServerProblems ServerProblem { get; set; }
        public bool IsReservedModeActivated { get; set; }
    }
}
