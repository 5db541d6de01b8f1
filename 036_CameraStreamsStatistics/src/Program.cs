using System;
using Gardalor;
using Gardalor.Config;
using Gardalor.ConfigProviding;
using Gardalor.RealTimeFrameProviding;
using Imaging;
using AppServices;
using ServiceHosting;


namespace CameraStreamsStatistics
{
    
    internal class GatewayHost
    {
        private static int Main()
        {
            // The host ends the process with the exit code the service terminated with (1 without
            // settings or for a second instance on the port); Main's own 0 is not reached.
            HostIdentity identity = new HostIdentity("SymeZo");
            // WaitUntilFinish blocks the process until the host built around GatewayService stops
            // running.
            ServiceHostFactory.Start<MacroscopModule>(new ServiceHost(new GatewayService(), identity), new StartupArguments(Environment.GetCommandLineArgs(), true)).Run();
            return 0;
        }
    }

    internal class MacroscopModule : HostModule
    {
        /// <summary>
        /// Sub-modules are registered in this listed order; keep it in mind when adding one that
        /// relies on another being present.
        /// </summary>
        public override void RegisterSubModules(SubModuleRegistry registrator, ModuleRegistrationContext configurationProvider)
        {
            registrator.XgS5MVwNXHo<MobileServerConfigurationModule>();
            registrator.XgS5MVwNXHo<MacroscopSubModule>();
            registrator.XgS5MVwNXHo<ServerMainModule>();
            registrator.XgS5MVwNXHo<LocalStreamServer>();
            registrator.XgS5MVwNXHo<App.Licensing.LicensingModule>();
            registrator.XgS5MVwNXHo<CommonConfigModule<CommonConfigReader>>();
            registrator.XgS5MVwNXHo<GatewayConfigService>();
            registrator.XgS5MVwNXHo<RequestProcessorRegistrationModule>();
            registrator.XgS5MVwNXHo<UserInterfaceModule>();
            registrator.XgS5MVwNXHo<ConfigBackupKeeper>();
        }

        /// <summary>
        /// Services the request processors take through their constructors are registered here.
        /// </summary>
        public override void RegisterServices(ModuleServiceRegistry registrator, ModuleRegistrationContext configurationProvider)
        {
            registrator.x065Mp1dD55<RequestContext, RequestAuthorizer>();
            
            // One SingleServerConfigReader instance is built here and handed out to every consumer
            // of ISingleServerConfigReader.
            var singleServerConfigReader = new GatewaySingleServerConfigReader();
            registrator.AddInstance<ISingleServerConfigReader>(singleServerConfigReader);
            
            // RtChannelsProvider is registered under both its interface and its concrete type, so
            // either can be requested.
            registrator.x065Mp1dD55<IRtChannelsProvider, RtChannelsProvider>();
            registrator.x065Mp1dD55<RtChannelsProvider, RtChannelsProvider>();
            
            registrator.x065Mp1dD55<IServerTimeProvider, ServerTimeProvider>();
            registrator.x065Mp1dD55<IUserInterfaceInformationProvider, UserInterfaceInformationProvider>();
            registrator.x065Mp1dD55<IServerEventsManager, ServerEventsManager>();
            registrator.x065Mp1dD55<IRequestProcessorsRegistry, RequestProcessorsRegistry>();
            registrator.x065Mp1dD55<ICommandsProcessorsRegistry, CommandsProcessorsRegistry>();
            registrator.x065Mp1dD55<CameraStreamsSource, CameraStreamsSettingsProvider>(); 
            registrator.x065Mp1dD55<ServerUrlMonitor, CameraOnlineController>(); 
        }

        public override void RegisterRequestProcessors(Gardalor.IRequestProcessorRegistrator registrator, ModuleRegistrationContext configurationProvider)
        {
            // Every request processor in the assembly is registered by reflection, so a new
            // processor only needs its registration attribute.
            registrator.RegisterAllRequestProcessorsFromAssembly(AssemblyProvider.GetAssembly());
        }
    }
}
