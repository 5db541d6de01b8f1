/*
 * Base for request processors that forward the current request to the monitoring server's api
 * endpoint. Each call rereads the common config and throws RequestProcessorException when the
 * monitoring proxy is disabled. Otherwise it relays the request through an ArchiveHttpClient built
 * from the current context and blocks until the async send finishes.
 */
using System;
using Gardalor.ClientServer;
using Gardalor.Config;
using Gardalor.Util;
using Gardalor.Util.TaskUtility;
using ServerCore;

namespace RequestProcessors
{
    internal abstract class MonitoringProxyProcessor : RequestProcessorBase
    {
        private readonly ICommonConfigReader m_commonConfig;

        protected MonitoringProxyProcessor(ICommonConfigReader commonConfig)
        {
            m_commonConfig = commonConfig;
        }

        public override void ProcessRequest()
        {
            var monitoringInfo = m_commonConfig.GetCommonConfig().MonitoringInfo;

            if (!monitoringInfo.ProxySettings.IsProxyServerEnabled)
            {
                throw new RequestProcessorException("Proxy server for monitoring is disabled");
            }

            var url = monitoringInfo.MonitoringUrl.CombineUrl("api");

            var targetServer = new ServerUrls(url);
            
            var mc = new ArchiveHttpClient(GetContext());
            var result = TaskLauncher.RunTaskSynchronously(async () => await mc.SendRequestAndSaveResponseToStreamAsync(targetServer, null));
            
            // A false result from the send means the relay failed, and it is reported as an
            // exception rather than as a status code.
            if (!result)
            {
                throw new RequestProcessorException(@"Internal error during proxy request to monitoring server");
            }
        }
    }
}
