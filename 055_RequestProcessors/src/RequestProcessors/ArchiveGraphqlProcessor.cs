/*
 * Forwards unauthenticated archive-service-graphql requests to the archive service, rewriting the
 * request name to api/v1/graphql. The shared base class adds the credentials and performs the
 * forwarding.
 */
using Gardalor.ClientServer;
using Gardalor.ClientServer.RawProcessors.Proxies;
using Gardalor.Config;

namespace RequestProcessors {
    [RawRequestProcessorRegInfo(
        NeedAuth = false,
        RequestName = "archive-service-graphql",
        RequestProcessorType = typeof(ArchiveGraphqlProcessor))]
    class ArchiveGraphqlProcessor : ProxyRequestProcessorBase {
        public ArchiveGraphqlProcessor(ICommonConfigReader commonConfigReader)
            : base(commonConfigReader) {
        }

        protected override string RewriteUrl(string url)
            => url.Replace("archive-service-graphql", "api/v1/graphql");
    }
}
