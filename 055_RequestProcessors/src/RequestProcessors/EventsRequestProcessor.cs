/*
 * Registers the "events" request with neither authentication nor license. All handling is
 * inherited from SiteProcessor, built from the injected context, settings cache and API client
 * factory.
 */
using Gardalor.ClientServer;
using Gardalor.Config.ConfigProviding;
using ServerCore;

namespace RequestProcessors
{
    [RawRequestProcessorRegInfo(RequestName = "events", NeedAuth = false, NeedLicense = false, RequestProcessorType = typeof(EventsRequestProcessor))]
    class EventsRequestProcessor : SiteProcessor
    {
        public EventsRequestProcessor(RequestContext context, IServerSettingsCache
            c, ApiClientFactory commands) : base(context, c, commands)
        {
        }
    }
}
