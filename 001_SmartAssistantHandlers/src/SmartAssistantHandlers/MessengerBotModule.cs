using Gardalor;
using Gardalor.MessengerBotIntegration.Processors;
using Gardalor.MessengerBotIntegration.Processors.CommonChannelRequestProcessors;
using Gardalor.MessengerBotIntegration.Processors.MobileClientRequestProcessors;
using Gardalor.MessengerBotIntegration.Processors.Notification;
using Gardalor.MessengerBotIntegration.ResponseStorage;
using Gardalor.MessengerBotIntegration.SignalR;
using Gardalor.Realization;

namespace SmartAssistantHandlers
{
    /// <summary>
    /// Connects the module to the host: services through RegisterServices and request handlers
    /// found by scanning this assembly.
    /// </summary>
    internal class MessengerBotModule : MessengerBotCommon.ModuleBase
    {
        /// <summary>
        /// This module has no sub-modules.
        /// </summary>
        public override void RegisterSubModules(MessengerBotCommon.IModuleSubRegistrar subRegistrar, MessengerBotCommon.IModuleContext context)
        {
        }

        public override void RegisterServices(MessengerBotCommon.IServiceRegistrar registrar, MessengerBotCommon.IModuleContext context)
        {
			registrar.Register<IStatusMapper, StatusMapper>();
			registrar.Register<IHttpRequestSender, BotRequestSender>();
			registrar.Register<MessengerBotCommon.IMessengerBotApi, BotServiceClient>();
			// BotServiceClient is registered under two interfaces; whether both resolve to one
			// instance depends on the registrar.
			registrar.Register<MessengerBotCommon.ISystemBotApi, BotServiceClient>();
			registrar.Register<IMessengerBotRouter, MessengerRequestRouter>();
			// SystemEventMonitor is registered only as a background service, so its IBotComponent
			// and IDisposable roles are not reachable through this registrar.
			registrar.Register<IBackgroundService, SystemEventMonitor>();
			registrar.Register<IMessengerBotClient, MessengerBotConnector>();
			registrar.Register<MessengerBotCommon.IBotServiceHost, BotServiceHost>();
			registrar.Register<MessengerBotCommon.BotUrlProvider, BotServiceUrlProvider>();
			registrar.Register<MessengerBotCommon.UserServiceBase, BotUserManager>();
			registrar.Register<ISmartAssistantRouter, SmartAssistantRequestProcessorFactory>();
			registrar.Register<ISmartAssistantClient, SmartAssistantService>();
			registrar.Register<IChannelBindingService, ChannelBindingService>();
			registrar.Register<IPersonApiProvider, FaceDataProviderSource>();
			registrar.Register<IQueueApiProvider, QueuedDataProvider>();
			registrar.Register<IBotSession, ServerConfigCache>();
			registrar.Register<IChannelHost, SmartAssistantNotifier>();
			registrar.Register<IChannelEventRelay, ChannelEventRelay>();
			registrar.Register<IFrameDataProvider, FrameImageLoader>();
        }
        public override void RegisterRequestProcessors(IRequestProcessorRegistrator registrator, MessengerBotCommon.IModuleContext context)
        {
            // Every request processor in this assembly is picked up by the scan, so new processors
            // need no line here and removing a class is enough to unregister it.
            registrator.RegisterAllRequestProcessorsFromAssembly(MessengerBotCommon.AssemblyScanner.GetExecutingAssembly());
        }
    }
}
