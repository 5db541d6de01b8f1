/*
 * Registers the "flv" request, which needs authentication but no license. All handling is
 * inherited from SiteProcessor, built from the injected context, settings cache and API client
 * factory.
 */
using Gardalor.ClientServer;
using Gardalor.Config.ConfigProviding;
using ServerCore;

namespace RequestProcessors
{
    /// <summary>
    /// Flv Stream
    /// </summary>
    [RawRequestProcessorRegInfo(RequestName = "flv", NeedAuth = true, NeedLicense = false, RequestProcessorType = typeof(FlvRequestProcessor))]
    class FlvRequestProcessor : SiteProcessor
    {
        public FlvRequestProcessor(RequestContext context, IServerSettingsCache
            c, ApiClientFactory commands) : base(context, c, commands)
        {
        }
    }
}
