/*
 * Registers the messenger bot and smart assistant services with the host, and points the host at
 * this assembly for request processors. Each Register call pairs a service type with its
 * implementation. BotServiceClient backs both the messenger and system bot APIs, and
 * DecodingFrameProvider is registered both as itself and as IFrameProvider. No sub-modules are
 * added.
 */
using Gardalor;

namespace SmartAssistantHandlers
{
    public class MessengerBotModule : AppServices.HostModule
    {
        public override void RegisterSubModules(AppServices.SubModuleRegistry subRegistrar, AppServices.ModuleRegistrationContext context)
        {
        }

        public override void RegisterServices(AppServices.ModuleServiceRegistry registrar, AppServices.ModuleRegistrationContext context)
        {
			registrar.Register<IStatusMapper, StatusMapper>();
			registrar.Register<IHttpRequestSender, BotRequestSender>();
			registrar.Register<MessengerBotCommon.IMessengerBotApi, BotServiceClient>();
			registrar.Register<MessengerBotCommon.ISystemBotApi, BotServiceClient>();
			registrar.Register<IMessengerBotRouter, MessengerRequestRouter>();
			// SystemEventMonitor, registered here as a background service, takes
			// IMessengerBotClient and IEventBus in its constructor. Both are registered in this
			// method, so they must stay alongside it.
			registrar.Register<IBackgroundService, SystemEventMonitor>();
			registrar.Register<IMessengerBotClient, MessengerBotConnector>();
			registrar.Register<AppServices.IBotService, BotServiceHost>();
			registrar.Register<MessengerBotCommon.BotUrlProvider, BotServiceUrlProvider>();
			registrar.Register<MessengerBotCommon.UserServiceBase, BotUserManager>();
			registrar.Register<ISmartAssistantRouter, SmartAssistantRequestProcessorFactory>();
			registrar.Register<ISmartAssistantClient, SmartAssistantService>();
			// Held out until its class compiles: registrar.Register<IChannelBindingService, ChannelBindingService>();
			registrar.Register<IPersonApiProvider, FaceDataProviderSource>();
			registrar.Register<IQueueApiProvider, QueuedDataProvider>();
			registrar.Register<IBotSession, ServerConfigCache>();
			registrar.Register<IChannelHost, SmartAssistantNotifier>();
			registrar.Register<IChannelEventRelay, ChannelEventRelay>();
			registrar.Register<IFrameDataProvider, FrameImageLoader>();
			// The module's own services: the server registers none of these.
			registrar.Register<MessengerBotCommon.IProxyResolver, ProxyResolver>();
			registrar.Register<MessengerBotCommon.ITimeSource, MessengerBotCommon.SystemTimeSource>();
			registrar.Register<aXDAXIdGllOaXcuGlAAu.IInventoryProvider, aXDAXIdGllOaXcuGlAAu.InventoryProvider>();
			registrar.Register<MessengerBotCommon.ArchiveSettings, MessengerBotCommon.ArchiveSettings>();
			registrar.Register<MessengerBotCommon.ArchiveConnection, MessengerBotCommon.ArchiveConnection>();
			registrar.Register<MessengerBotCommon.IFrameProvider, MessengerBotCommon.DecodingFrameProvider>();
			// Registering the concrete type too lets consumers request DecodingFrameProvider
			// directly, not only through IFrameProvider.
			registrar.Register<MessengerBotCommon.DecodingFrameProvider, MessengerBotCommon.DecodingFrameProvider>();
			registrar.Register<MessengerBotCommon.IEventBus, MessengerBotCommon.SystemEventBus>();
			registrar.Register<MessengerBotCommon.ServerStateNotifier, MessengerBotCommon.ServerStateNotifier>();
			registrar.Register<FaceEventService, FaceEventService>();
        }
        public override void RegisterRequestProcessors(IRequestProcessorRegistrator registrator, AppServices.ModuleRegistrationContext context)
        {
            // Request processors are not listed one by one: every processor the registrator finds
            // in the assembly from AssemblyScanner is registered.
            registrator.RegisterAllRequestProcessorsFromAssembly(MessengerBotCommon.AssemblyScanner.GetExecutingAssembly());
        }
    }
}
