/*
 * Sends monitoring structure and monitoring data asynchronously, tagged with a string uid.
 */
using System.Threading.Tasks;

using Gardalor.Config;
using Gardalor.Monitoring;

namespace AnalystConfiguration
{
    internal interface IMonitoringInfoSender
    {
        Task SendMonitoringInfoAsync(MonitoringStructureInfo structureInfo, MonitoringInfo monitoringInfo, string uid);
    }
}
