/*
 * Registers the "channelstatus" request, which needs authentication but no license. All handling
 * is inherited from SiteProcessor, built from the injected context, settings cache and API client
 * factory.
 */
using Gardalor.ClientServer;
using Gardalor.Config.ConfigProviding;
using ServerCore;

namespace RequestProcessors
{
    [RawRequestProcessorRegInfo(RequestName = "channelstatus", NeedAuth = true, NeedLicense = false, RequestProcessorType = typeof(ChannelStatusRequestProcessor))]
    class ChannelStatusRequestProcessor : SiteProcessor
    {
        public ChannelStatusRequestProcessor(RequestContext context, IServerSettingsCache cache, ApiClientFactory commands) :
            base(context, cache, commands)
        {
        }
    }
}
