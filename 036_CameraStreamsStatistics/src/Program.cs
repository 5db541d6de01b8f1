/*
 * Starts the gateway process and defines its host module. Main wraps a new GatewayService in a
 * service host with a fixed identity and starts it through ServiceHostFactory with the
 * command-line arguments. The module class supplies the host with its sub-modules, service
 * registrations and request processors.
 */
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
            ServiceHostFactory.Start<MacroscopModule>(new ServiceHost(new GatewayService(), identity), new StartupArguments(Environment.GetCommandLineArgs(), true)).Run();
            return 0;
        }
    }

    internal class MacroscopModule : HostModule
    {
        public override void RegisterSubModules(SubModuleRegistry registrator, ModuleRegistrationContext configurationProvider)
        {
            registrator.AddModule<MobileServerConfigurationModule>();
            registrator.AddModule<MacroscopSubModule>();
            registrator.AddModule<ServerMainModule>();
            registrator.AddModule<LocalStreamServer>();
            registrator.AddModule<App.Licensing.LicensingModule>();
            registrator.AddModule<CommonConfigModule<CommonConfigReader>>();
            registrator.AddModule<GatewayConfigService>();
            registrator.AddModule<RequestProcessorRegistrationModule>();
            registrator.AddModule<UserInterfaceModule>();
            registrator.AddModule<ConfigBackupKeeper>();
        }

        public override void RegisterServices(ModuleServiceRegistry registrator, ModuleRegistrationContext configurationProvider)
        {
            registrator.AddSingleton<RequestContext, RequestAuthorizer>();
            
            // Registered as one prebuilt instance, so every consumer of ISingleServerConfigReader
            // gets this same object.
            var singleServerConfigReader = new GatewaySingleServerConfigReader();
            registrator.AddInstance<ISingleServerConfigReader>(singleServerConfigReader);
            
            // RtChannelsProvider is registered under both its interface and its concrete type, so
            // it can be requested either way.
            registrator.AddSingleton<IRtChannelsProvider, RtChannelsProvider>();
            registrator.AddSingleton<RtChannelsProvider, RtChannelsProvider>();
            
            registrator.AddSingleton<IServerTimeProvider, ServerTimeProvider>();
            registrator.AddSingleton<IUserInterfaceInformationProvider, UserInterfaceInformationProvider>();
            registrator.AddSingleton<IServerEventsManager, ServerEventsManager>();
            registrator.AddSingleton<IRequestProcessorsRegistry, RequestProcessorsRegistry>();
            registrator.AddSingleton<ICommandsProcessorsRegistry, CommandsProcessorsRegistry>();
            // CameraStreamsSource, which StreamSelector takes in its constructor, is served by
            // CameraStreamsSettingsProvider.
            registrator.AddSingleton<CameraStreamsSource, CameraStreamsSettingsProvider>(); 
            registrator.AddSingleton<ServerUrlMonitor, CameraOnlineController>(); 
        }

        public override void RegisterRequestProcessors(Gardalor.IRequestProcessorRegistrator registrator, ModuleRegistrationContext configurationProvider)
        {
            // Registers the processors found in the assembly that AssemblyProvider returns,
            // instead of listing each one.
            registrator.RegisterAllRequestProcessorsFromAssembly(AssemblyProvider.GetAssembly());
        }
    }
}
