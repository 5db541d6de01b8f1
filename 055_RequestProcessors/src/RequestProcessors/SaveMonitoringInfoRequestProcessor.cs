/*
 * Registers the "SaveMonitoringInfo" request without authentication. Its behaviour comes wholly
 * from MonitoringProxyProcessor, which receives the common config reader.
 */
using Gardalor.ClientServer;
using Gardalor.Config;

namespace RequestProcessors
{
    [RawRequestProcessorRegInfo(RequestName = "SaveMonitoringInfo", NeedAuth = false, RequestProcessorType = typeof(SaveMonitoringInfoRequestProcessor))]
    class SaveMonitoringInfoRequestProcessor : MonitoringProxyProcessor
    {
        public SaveMonitoringInfoRequestProcessor(ICommonConfigReader config) : base(config)
        {
        }
    }
}
