/*
 * A serializable record that combines the server's id, name and URL, a timestamp, and the computer
 * and server info that MonitoringState.BuildWorkstationInfo fills in.
 */
using System;
using Gardalor.Monitoring;
using PluginContracts;

namespace SylaFen.Json
{
    [Serializable]
    [SerializableData]
    public class WorkstationInfo
    {
        public Guid ServerId { get; set; }
        public string ServerName { get; set; }

        public string ServerUrl { get; set; }

        public DateTime TimeUtc { get; set; }

        public ComputerInfo ComputerInfo { get; set; }

        public ServerMonitoringInfo ServerInfo { get; set; }
    }
}
