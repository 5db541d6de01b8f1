/*
 * Proxies episode-fragments requests, which need no server-side auth, to the archive service's
 * api/v1/episode-fragments endpoint. The base class adds the credentials and forwards the request.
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
        RequestName = "episode-fragments",
        RequestProcessorType = typeof(EpisodeFragmentsProcessor))]
    class EpisodeFragmentsProcessor : ProxyRequestProcessorBase
    {
        public EpisodeFragmentsProcessor(ICommonConfigReader commonConfigReader) : base(commonConfigReader)
        {
        }

        protected override string RewriteUrl(string url)
        {
            // For example, /episode-fragments?id=7 becomes /api/v1/episode-fragments?id=7.
            return url.Replace("episode-fragments", "api/v1/episode-fragments");
        }
    }
}
