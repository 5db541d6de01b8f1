/*
 * Forwards archive-service-ping requests to the archive service's api/v1/ping-with-auth endpoint
 * through the proxy base class, which supplies the configured credentials.
 */
using Gardalor.ClientServer;
using Gardalor.ClientServer.RawProcessors.Proxies;
using Gardalor.Config;
using Gardalor.Config.Services;
using Gardalor.Util.TaskUtility;
using System;
using System.Security.Cryptography;

namespace RequestProcessors
{
    [RawRequestProcessorRegInfo(
        NeedAuth = false,
        RequestName = "archive-service-ping",
        RequestProcessorType = typeof(ArchivePingProcessor))]
    class ArchivePingProcessor : ProxyRequestProcessorBase
    {
        public ArchivePingProcessor(ICommonConfigReader commonConfigReader) : base(commonConfigReader)
        {
        }

        /// <summary>
        /// Replace rewrites every occurrence in the raw URL, the query string included; for example
        /// /archive-service-ping becomes /api/v1/ping-with-auth.
        /// </summary>
        protected override string RewriteUrl(string url)
        {
            return url.Replace("archive-service-ping", "api/v1/ping-with-auth");
        }
    }
}
