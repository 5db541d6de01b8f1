using Gardalor;
using Gardalor.Config;
using Gardalor.ConfigProviding;
using Gardalor.RealTimeFrameProviding;
using Imaging;


namespace CameraStreamsStatistics
{
    
    internal class GatewayHost
    {
        private static int Main()
        {
            // Main always returns 0 once the host has finished, so the exit code does not report
            // how the host stopped.
            HostIdentity identity = new HostIdentity("SymeZo");
            // WaitUntilFinish blocks the process until the host built around GatewayService stops
            // running.
            ModuleLoader.Run<MacroscopModule>(new Hosting.ServiceHostBuilder(new GatewayService(), identity)).WaitUntilFinish();
            return 0;
        }
    }

    internal class MacroscopModule : ApplicationModule
    {
        /// <summary>
        /// Sub-modules are registered in this listed order; keep it in mind when adding one that
        /// relies on another being present.
        /// </summary>
        public override void RegisterSubModules(IModuleRegistrator registrator, IConfigurationProvider configurationProvider)
        {
            registrator.RegisterApplicationSubModule<MobileServerConfigurationModule>();
            registrator.RegisterApplicationSubModule<MacroscopSubModule>();
            registrator.RegisterApplicationSubModule<ServerMainModule>();
            registrator.RegisterApplicationSubModule<LocalStreamServer>();
            registrator.RegisterApplicationSubModule<Licensing.LicenseModule>();
            registrator.RegisterApplicationSubModule<CommonConfigModule<CommonConfigReader>>();
            registrator.RegisterApplicationSubModule<GatewayConfigService>();
            registrator.RegisterApplicationSubModule<RequestProcessorRegistrationModule>();
            registrator.RegisterApplicationSubModule<UserInterfaceModule>();
            registrator.RegisterApplicationSubModule<ConfigBackupKeeper>();
        }

        /// <summary>
        /// Services the request processors take through their constructors are registered here.
        /// </summary>
        public override void RegisterServices(IServiceRegistrator registrator, IConfigurationProvider configurationProvider)
        {
            registrator.RegisterService<RequestContext, RequestAuthorizer>();
            
            // One SingleServerConfigReader instance is built here and handed out to every consumer
            // of ISingleServerConfigReader.
            var singleServerConfigReader = new SingleServerConfigReader();
            registrator.RegisterServiceInstance<ISingleServerConfigReader>(singleServerConfigReader);
            
            // RtChannelsProvider is registered under both its interface and its concrete type, so
            // either can be requested.
            registrator.RegisterService<IRtChannelsProvider, RtChannelsProvider>();
            registrator.RegisterService<RtChannelsProvider, RtChannelsProvider>();
            
            registrator.RegisterService<IServerTimeProvider, ServerTimeProvider>();
            registrator.RegisterService<IUserInterfaceInformationProvider, UserInterfaceInformationProvider>();
            registrator.RegisterService<IServerEventsManager, ServerEventsManager>();
            registrator.RegisterService<IRequestProcessorsRegistry, RequestProcessorsRegistry>();
            registrator.RegisterService<ICommandsProcessorsRegistry, CommandsProcessorsRegistry>();
            registrator.RegisterService<CameraStreamsSource, CameraStreamsSettingsProvider>(); 
            registrator.RegisterService<ServerUrlMonitor, CameraOnlineController>(); 
        }

        public override void RegisterRequestProcessors(IRequestProcessorRegistrator registrator, IConfigurationProvider configurationProvider)
        {
            // Every request processor in the assembly is registered by reflection, so a new
            // processor only needs its registration attribute.
            registrator.RegisterAllRequestProcessorsFromAssembly(AssemblyProvider.GetAssembly());
        }
    }
}
