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
    /// <summary>The server's full description as ServerInfoRequest answers it (binary serialized to the client).</summary>
    [Serializable]
    public class ServerInfoEx : ServerInfo
    {
        public bool IsCloudVersion { get; set; }
        public ulong TotalRamBytes { get; set; }
        public PerformanceServerInfo PerformServerInfo { get; set; }
        public int CoreNumber { get; set; }
        public string IpDevicePackVersion { get; set; }
        public uint ClockRate { get; set; }
        public string ClientUpdateVersion { get; set; }
        public object UsedLicenses { get; set; }
        public Guid ConfigId { get; set; }
        public string ConfigName { get; set; }
        public Guid ConfigRevId { get; set; }
        public DateTime ConfigTimeStamp { get; set; }
        public bool IsReservedModeActivated { get; set; }
        public bool IsDatabaseUnavailable { get; set; }
        public string ServerName { get; set; }
        public double ArchiveWriteVideoFramesPerSecond { get; set; }
        public double ArchiveWriteSoundFramesPerSecond { get; set; }
        public object ArchiveWritingDriveTypes { get; set; }
        public object CachedLogicDrives { get; set; }
        public Guid ServerId { get; set; }
        public int ServerPort { get; set; }
        public int SslServerPort { get; set; }
        public bool IsReplicationServer { get; set; }
        public bool IsEnableManualReplication { get; set; }
        public object MacroscopEdition { get; set; }
        public bool IsClientAutoUpdateEnabled { get; set; }
        public bool UnavailableConfigSynchronization { get; set; }
        public DateTime ServerInitTime { get; set; }
        public string ServerArchiveProblemsDescription { get; set; }
        public string ServerStateDescription { get; set; }
        public string IncorrectConfigProblem { get; set; }
        public string ServerProblem { get; set; }
        public object LicenseParameters { get; set; }
        public object LicenseInformation { get; set; }
        public string LicenseId { get; set; }
        public List<string> HardDrivesSMART { get; set; }
        public int ConfigurationProtocolVersion { get; set; }
        public string ServerVersion { get; set; }
        public bool IsSpecialVersion { get; set; }
        public bool Is64BitOperatingSystem { get; set; }
        public bool Is64BitProcess { get; set; }
        public string ClientIp { get; set; }
        public string BrirarelEdition { get; set; }
    }
}
