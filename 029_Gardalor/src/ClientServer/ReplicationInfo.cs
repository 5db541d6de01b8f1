using System;
using System.Collections.Generic;
using Gardalor.Archiving;
using Gardalor.Config;

namespace Gardalor.ClientServer
{
    /// <summary>The replication state the server reports to clients (the core fills it in).</summary>
    [Serializable]
    public class ReplicationInfo
    {
        public Guid ServerId { get; set; }
        public string ServerName { get; set; }
        public bool IsEnableManualReplication { get; set; }
        public ReplicationSheduler ReplicationSheduler { get; set; }
        public DateTime FirstReplicationFrameTime { get; set; }
        public DateTime LastReplicationFrameTime { get; set; }
        public double SaveSpeedMBytesPerSecond { get; set; }
        public Dictionary<Guid, ArchiveServerInfo> ReplicationServerInfoMap { get; set; } = new Dictionary<Guid, ArchiveServerInfo>();
    }
}
