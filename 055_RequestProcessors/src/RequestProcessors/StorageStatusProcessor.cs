/*
 * Proxies episodes-storage-status requests to the archive service's api/v1/storage-status endpoint
 * through the shared proxy base, which adds the configured credentials.
 */
using Gardalor.ClientServer;
using Gardalor.ClientServer.RawProcessors.Proxies;
using Gardalor.Config;
using System;

namespace RequestProcessors
{
    [RawRequestProcessorRegInfo(
        NeedAuth = false,
        RequestName = "episodes-storage-status",
        RequestProcessorType = typeof(StorageStatusProcessor))]
    class StorageStatusProcessor : ProxyRequestProcessorBase
    {
        public StorageStatusProcessor(ICommonConfigReader commonConfigReader) : base(commonConfigReader)
        {
        }

        protected override string RewriteUrl(string url)
        {
            // Every occurrence in the raw URL is replaced, the query string included.
            return url.Replace("episodes-storage-status", "api/v1/storage-status");
        }
    }
}
