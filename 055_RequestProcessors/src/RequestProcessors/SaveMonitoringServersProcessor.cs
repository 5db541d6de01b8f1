/*
 * Registers a processor for the SaveMonitoringServers request name that needs no authentication;
 * all of its behaviour comes from MonitoringProxyProcessor, which receives the common config
 * reader.
 */
using Gardalor.ClientServer;
using Gardalor.Common.JsonTransport;
using Gardalor.Config;
using Gardalor.ConfigProviding;
using Gardalor.MonitoringDataProviding;
using Gardalor.Network;

namespace RequestProcessors
{
    [RawRequestProcessorRegInfo(NeedAuth = false, RequestName = "SaveMonitoringServers",
        RequestProcessorType = typeof(SaveMonitoringServersProcessor))]
    class SaveMonitoringServersProcessor : MonitoringProxyProcessor
    {
        public SaveMonitoringServersProcessor(Gardalor.Config.ICommonConfigReader configReader)
            : base(configReader)
        {
        }
    }
}
