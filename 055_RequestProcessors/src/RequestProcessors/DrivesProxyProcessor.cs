/*
 * Proxies drives requests to the archive service's api/v1/drives endpoint through the shared proxy
 * base.
 */
using Gardalor.ClientServer;
using Gardalor.ClientServer.RawProcessors.Proxies;
using Gardalor.Config;
using System;
using System.Security.Cryptography;

namespace RequestProcessors
{
    [RawRequestProcessorRegInfo(
        NeedAuth = false,
        RequestName = "drives",
        RequestProcessorType = typeof(DrivesProxyProcessor))]
    class DrivesProxyProcessor : ProxyRequestProcessorBase
    {
        public DrivesProxyProcessor(ICommonConfigReader commonConfigReader) : base(commonConfigReader)
        {
        }
        protected override string RewriteUrl(string url)
        {
            // Replaces every occurrence of drives in the raw URL, so /drives?x=1 becomes
            // /api/v1/drives?x=1.
            return url.Replace("drives", "api/v1/drives");
        }
    }
}
