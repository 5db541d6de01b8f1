using Gardalor;
using Gardalor.Config.ConfigProviding;
using Gardalor.ConfigProviding;
using Logging;
using ServerCore;

namespace RequestProcessors
{
    /// <summary>
    /// Main module: pulls in ServerModule, registers application singletons and loads processors
    /// from one assembly.
    /// </summary>
    public class AppServicesModule : ServerModuleBase
    {
        public override void RegisterSubModules(ModuleRegistrar modules, ServiceContext context)
        {
            modules.AddModule<ServerModule>();
            modules.AddModule<CoreServicesModule>();
        }
        public override void RegisterServices(ServiceRegistrar services, ServiceContext context)
        {
            // Held out: its class is left out of the build: services.AddSingleton<ChannelProvider, DefaultChannelProvider>();
            // Held out: its class is left out of the build: services.AddSingleton<IServerComponent, ServerComponent>();

            // One provider type is registered under three interfaces; whether they share a single
            // instance depends on the registrar.
            services.AddSingleton<IServerConfigurator, ServerConfigProvider>();
            services.AddSingleton<ISingleServerConfigReader, ServerConfigProvider>();   // the server's own reader (045 ServerCoreModule, registered after) takes its place
            // Not while its cache stays empty until TryGetServerSettings, which nothing in the server calls: services.AddSingleton<IServerSettingsCache, ServerConfigProvider>();
            services.AddSingleton<IServerSettingsCache, RunningServerSettingsCache>();   // the running server's settings meanwhile

            services.AddSingleton<ICommandHost, CommandProcessorCache>();
            services.AddSingleton<IEnabledState, ServerEnabledState>();
            services.AddSingleton<Gardalor.ClientServer.IGeneralConfigParamsReader, Gardalor.ClientServer.GeneralConfigParams>();
            // Held out: its class is left out of the build: services.AddSingleton<IDataQuerySession, DataQueryChannelRegistry>();


            services.AddSingleton<ClientResponder, WebSocketResponseFactory>();
            services.AddSingleton<IMessageHandler, MessageHandler>();
            services.AddSingleton<IRequestProcessorLocator, WebSocketCommandLocator>();   // the command processors of a connection

            // Held out: its class is left out of the build: services.AddSingleton<IPlaybackControl, PlaybackController>();
            services.AddSingleton<IEventDispatcher, EventResponseDesigner>();
            // One per connection (WebSocketCommandLocator's scope, MessageHandler.cs): services.AddSingleton<IAuthorizedEventSource, RealTimeChannelManager>();
            // One per connection (WebSocketCommandLocator's scope, MessageHandler.cs): services.AddSingleton<IEventSubscriptionClient, EventSenderCommandProcessor>();
            services.AddSingleton<RemoteAnalyticsServiceBase, RemoteAnalyticsService>();
            services.AddSingleton<ISecChannelResolver, RemoteAnalyticsFactory>();
            services.AddSingleton<IVideoAnalyticsEventSink, AnalyticsEventRouter>();
            services.AddSingleton<ICameraStatisticsProvider, CameraStatisticsClient>();
            services.AddSingleton<IRemoteSessionFactory, ArchiveAgentFactory>();
            services.AddSingleton<IArchiveFramesSource, ArchiveEpisodeClient>();
            services.AddSingleton<IArchiveFrameOpener, RealTimeFrameSourceFactory>();
            services.AddSingleton<BackgroundServiceBase, ArchiveQueueWorker>();

            // In cloud mode channel settings come from CloudAnalyticsLauncher and an extra camera
            // registry is added; otherwise only the local provider is registered.
            if (context.IsCloudMode())
            {
                services.AddSingleton<IChannelSettingsStore, CloudAnalyticsLauncher>();
                services.AddSingleton<IAnalyticsCameraRegistry, ServerConfigSynchronizer>();
            }
            else
            {
                services.AddSingleton<IChannelSettingsStore, CameraAnalyticsProvider>();
            }
        }

        public override void RegisterRequestProcessors(IRequestProcessorRegistrator registrator, ServiceContext context)
        {
            // Every request processor in the assembly is registered, so a new processor class
            // needs no entry here.
            registrator.RegisterAllRequestProcessorsFromAssembly(AssemblyProvider.GetAssembly());
        }
        public override void RegisterClientProcs(ClientProcRegistrar registrar, ServiceContext context)
        {
            registrar.RegisterAllFromAssembly(AssemblyProvider.GetAssembly());
        }
        public override void RegisterDbClientProducts(DbClientProductRegistrar registrar, ServiceContext context)
        {
            registrar.AddProduct<ChannelRouteResolver>();
            registrar.AddProduct<ConfigRouteResolver>();
        }
    }

    internal class CloudEditionNameProvider : IVersioned, IAnalyticsLifecycle
    {
        public string GetVersion()
        {
            // Both branches return the same name, so the feature switch does not change the
            // result.
            return AnalyticsFeatureSwitch.IsEnabled() ? "MacroscopCloud" : "MacroscopCloud";
        }
    }

    internal class BaseEditionNameProvider : IVersioned, IAnalyticsLifecycle
    {
        public string GetVersion()
        {
            return "Macroscop";
        }
    }
}
