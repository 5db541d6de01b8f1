/*
 * Wires the push and remote-control features into the host application. RegisterServices maps
 * service interfaces to their implementation types and adds one ready-made command executor with
 * its own logger. RegisterRequestProcessors first registers the processors found in an assembly,
 * then binds command names to processor types. RegisterEventHandlers adds one UI entry point, and
 * no sub-modules are registered.
 */
extern alias rp055;
using Gardalor;
using Gardalor.ClientServer.RemoteClientControl.Processors;
using Gardalor.ConfigProviding;

namespace AnalystConfiguration
{
    public class MobilePushModule : AppEnvironment.ApplicationModule
    {
        public override void RegisterSubModules(AppEnvironment.AppModuleManager moduleManager, AppEnvironment.IUIEnvironment environment)
        {
        }

        public override void RegisterServices(AppEnvironment.IApplicationServices applicationServices, AppEnvironment.IUIEnvironment environment)
        {
            // Each Register call maps an interface or base type to the type that implements it.
            applicationServices.Register<AppEnvironment.ConfigStores, AppEnvironment.DefaultConfigStores>();
            applicationServices.Register<EventUtilities.IServerConfigProviderSource, ServerConfigManager>();
            applicationServices.Register<IVideowallServerContext, ServiceHost>();
            // ConfigServiceContainer is the IAppServiceHost handed to ServerConfigProvider's
            // constructor, which uses it for both its storage connector and its backup config
            // store.
            applicationServices.Register<IAppServiceHost, ConfigServiceContainer>();
            applicationServices.Register<AccessRules.IAnalyticsPlanProvider, AnalyticsPlanProvider>();
            // ServerConfigProvider answers the push layer's queries from the common config: server
            // ids, addresses, URLs and push permissions.
            applicationServices.Register<EventUtilities.IApplicationServerCapture, ServerConfigProvider>();
            // Each MobilePushDeviceRegistry instance reads the push file in its constructor and
            // keeps its own in-memory list.
            applicationServices.Register<EventUtilities.IMobilePushDeviceRegistry, MobilePushDeviceRegistry>();
            // The same registry keeps the push subscriptions of the request layer (055 IMobilePushService).
            applicationServices.Register<rp055::RequestProcessors.IMobilePushService, MobilePushDeviceRegistry>();
            applicationServices.Register<AccessRules.IAnalyticsPlanProvider, AnalyticsPlanProvider>();
            applicationServices.Register<IStorageConnector, StorageManager>();

            // The logger is created under this name before GetLogger fetches it by the same name.
            // The layout string puts a bracketed date, then the message, with %n tokens for line
            // breaks.
            AppEnvironment.ErrorLog.CreateLogger("ExternalCommands", "[%date]%n%message%n%n");
            var logger = AppEnvironment.ErrorLog.GetLogger("ExternalCommands");
            // Add takes an instance that is already built, not a type pair, which lets the
            // executor receive the logger fetched above.
            applicationServices.Add<AppEnvironment.ICommand>(new ChannelCommandExecutor(logger));
            applicationServices.Register<AppEnvironment.ClientConnection, AccessChecker>();
            applicationServices.Register<IServersConfigReader, ServersConfigReader>();
            applicationServices.Register<IUserConfigHashProvider, SynchronizedSingleUserConfigHashProvider>();
            // This server's config file as the config layer writes and reads it.
            applicationServices.Register<EventUtilities.ISingleServerConfigWriter, EventUtilities.SingleServerConfigWriter>();
            applicationServices.Register<AppEnvironment.IPlatformSettingsProvider, AppEnvironment.PlatformSettingsProvider>();
            applicationServices.Register<IPortNotifier, ConnectedClients>();
            applicationServices.Register<AppEnvironment.INotificationSettings, AppEnvironment.NotificationSettings>();
            applicationServices.Register<ICommonConfigController, ServerConfigChanges>();
            applicationServices.Register<AppEnvironment.ISystemContext, AppEnvironment.SystemContext>();
            applicationServices.Register<IChannelsConfigReader, AppEnvironment.ChannelsConfigReader>();
        }

        public override void RegisterRequestProcessors(IRequestProcessorRegistrator processorRegistrator, AppEnvironment.IUIEnvironment environment)
        {
            // Assembly-wide registration runs first. The named bindings below then add command
            // processors under the names they are called by.
            processorRegistrator.RegisterAllRequestProcessorsFromAssembly(AppEnvironment.AssemblyInfo.GetName());

            //Commands:
            processorRegistrator.RegisterCommandProcessor<ProfilesProcessor>("getprofiles");
            // Each string is the command name bound to that processor type. Several names differ
            // from their class names (recording, disablelimitarchiverecordrate,
            // getautoswitchviews, getissues), so search by the string when tracing a command.
            processorRegistrator.RegisterCommandProcessor<ExternalAlarmStartCommand>("externalalarmstart");
            processorRegistrator.RegisterCommandProcessor<ExternalAlarmEndCommand>("externalalarmend");
            processorRegistrator.RegisterCommandProcessor<ToggleArchiveRecordingCommand>("recording");
            processorRegistrator.RegisterCommandProcessor<SetRecordingModeCommand>("recordingondevice");
            processorRegistrator.RegisterCommandProcessor<SetTimeProcessor>("settime");

            processorRegistrator.RegisterCommandProcessor<CheckArchiveCommand>("findarchive");
            processorRegistrator.RegisterCommandProcessor<UtcTimeProcessor>("gettime");
            processorRegistrator.RegisterCommandProcessor<ChannelStatesProcessor>("getchannelsstates");
            processorRegistrator.RegisterCommandProcessor<SetArchiveRecordRateCommand>("disablelimitarchiverecordrate");

            processorRegistrator.RegisterCommandProcessor<EventInfoListProcessor>("getallregisteredevents");
            processorRegistrator.RegisterCommandProcessor<AddArchiveMarkCommand>("createarchivemark");
            processorRegistrator.RegisterCommandProcessor<ExternalEventCommand>("generateexternalevent");

            processorRegistrator.RegisterCommandProcessor<SetDigitalOutputProcessor>("setdeviceoutput");
            processorRegistrator.RegisterCommandProcessor<IssueSimulationProcessor>("simulateproblem");
            processorRegistrator.RegisterCommandProcessor<SelfDiagnosticsListProcessor>("getissues");

            processorRegistrator.RegisterCommandProcessor<MapListProcessor>("getautoswitchviews");
            // From here on, the commands act on profiles, grids, grid cells, guardian mode and
            // auto-switch views.
            processorRegistrator.RegisterCommandProcessor<SetProfileProcessor>("setprofile");
            processorRegistrator.RegisterCommandProcessor<ClearGridProcessor>("cleargrid");
            processorRegistrator.RegisterCommandProcessor<GetAvailableGridsProcessor>("getgrids");
            processorRegistrator.RegisterCommandProcessor<GetGridInfoProcessor>("getcurrentgrid");
            processorRegistrator.RegisterCommandProcessor<SetGridProcessor>("setgrid");
            processorRegistrator.RegisterCommandProcessor<SetViewerInCellProcessor>("setcell");
            processorRegistrator.RegisterCommandProcessor<RemoveViewerInCellProcessor>("clearcell");
            processorRegistrator.RegisterCommandProcessor<SetGuardianModeProcessor>("setguardian");
            processorRegistrator.RegisterCommandProcessor<SetAutoSwitchViewProcessor>("setautoswitchview");
        }

        public override void RegisterEventHandlers(AppEnvironment.IUIContext uiContext, AppEnvironment.IUIEnvironment environment)
        {
            // CameraRouteResolver is the only entry point this module adds to the UI context.
            uiContext.AddEntryPoint<CameraRouteResolver>();
        }
    }
}
