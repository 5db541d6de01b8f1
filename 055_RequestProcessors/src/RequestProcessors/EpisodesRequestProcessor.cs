/*
 * Forwards "episodes" requests through ProxyRequestProcessorBase, rewriting the URL so the path
 * points at the api/v1/episodes endpoint.
 */
using System;
using Gardalor.ClientServer;

namespace RequestProcessors
{
    [RawRequestProcessorRegInfo(RequestName = "episodes", NeedAuth = false, RequestProcessorType = typeof(EpisodesRequestProcessor))]
    class EpisodesRequestProcessor : ProxyRequestProcessorBase
    {
        public EpisodesRequestProcessor(Gardalor.Config.ICommonConfigReader config) : base(config)
        { }

        protected override string RewriteUrl(string query)
        {
            // Replace changes every occurrence, not just the first. For example,
            // "episodes?name=episodes" becomes "api/v1/episodes?name=api/v1/episodes".
            return query.Replace("episodes", "api/v1/episodes");
        }
    }
}
