/*
 * Registers this module's service implementations against their interfaces in the host's service
 * registry. Archive intervals, server features, frame receivers, configuration, server lookup,
 * archive search, caching, server events and URL sets are all bound here. The module adds no
 * sub-modules.
 */
namespace App.Archiving {
    
    
    public class ServiceModule : AppServices.HostModule {
        
        public override void RegisterSubModules(AppServices.SubModuleRegistry registry, AppServices.ModuleRegistrationContext status) {
        }
        
        public override void RegisterServices(AppServices.ModuleServiceRegistry registry, AppServices.ModuleRegistrationContext status) {
            registry.Register<AppServices.IRemoteArchiveIntervalsReceiver, ArchiveIntervalLoader>();
            registry.Register<AppServices.IServersFeaturesProvider, ServerInfoReceiver>();
            registry.Register<AppServices.IArchiveFramesReceiverFactory, RemoteArchiveReceiverFactory>();
            registry.Register<AppServices.IConfigServiceFactory, ConfigServiceFactory>();
            registry.Register<IServerInfoQuery, ArchiveServerResolver>();
            // IArchiveSearch is bound directly to ArchiveSearchService here, while
            // ChannelProcessorFactory also builds instances of it on demand.
            registry.Register<DeviceTypes.IArchiveSearch, ArchiveSearchService>();
            registry.Register<AppServices.IChannelProcessorFactory, ChannelProcessorFactory>();
            registry.Register<AppServices.IArchiveDataCache, AppServices.ArchiveDataCache>();
            registry.Register<AppServices.IServerEventsSource, AppServices.ServerEventsSource>();
            registry.Register<IServerUrlSource, ServerUrlSet>();
            registry.Register<AppServices.IArchiveIntervalsProvider, RemoteArchiveIntervalsProvider>();
            registry.Register<AppServices.IServersFeaturesProvider, ServerInfoReceiver>();
        }
    }
}
