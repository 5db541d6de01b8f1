/*
 * Keeps the latest server and computer info behind one lock, so setters called from the polling
 * code and readers building a WorkstationInfo never see a half-updated pair. The setters only
 * replace references, and BuildWorkstationInfo reads both fields under the same lock.
 */
using System;
using Gardalor.Monitoring;
using SylaFen.Json;

namespace MonitoringAgent
{
    internal class MonitoringState
    {
        readonly object LockObj = new object();

        private ServerMonitoringInfo _serverInfo;
        private ComputerInfo _computerInfo;

        public WorkstationInfo BuildWorkstationInfo(Guid serverId, string serverName, string serverUrl)
        {
            // Reading both fields under the lock means the returned ComputerInfo and ServerInfo
            // were current at the same moment.
            lock (LockObj)
            {
                return new WorkstationInfo()
                {
                    ServerId = serverId,
                    ComputerInfo = _computerInfo,
                    ServerInfo = _serverInfo,
                    ServerName = serverName,
                    ServerUrl = serverUrl,
                    TimeUtc = DateTime.MinValue,
                };
            }
        }

        public void SetServerInfo(ServerMonitoringInfo pswgMonitoringInfo)
        {
            lock (LockObj)
            {
                // Null is accepted here and means that no server data was received.
                _serverInfo = pswgMonitoringInfo;
            }
        }

        public void SetComputerInfo(ComputerInfo psdsInfo)
        {
            lock (LockObj)
            {
                _computerInfo = psdsInfo;
            }
        }
    }
}
