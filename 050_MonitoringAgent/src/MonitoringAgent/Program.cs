/*
 * The process entry point. It builds a startup context that sets up logging, settings and storage
 * under the monitoring agent's service name. It then registers the core, system-info and reports
 * sub-modules and the agent's own services, and runs a service host around MonitoringService.
 */
using Gardalor.ConfigProviding;
using System;
using m7PtxAxH3O98Jrwsbct;
using AppServices;
using ServiceHosting;

// ReSharper disable once CheckNamespace
namespace MonitoringAgent {

    class StartupContext : StartupContextBase {
        public StartupContext(string applicationName) : base(string.Empty) {
            InitializeLogging(applicationName);
            InitializeSettings(applicationName);
            InitializeStorage(applicationName);
        }
    }
    class MonitoringModule : HostModule {
        public override void RegisterSubModules(SubModuleRegistry registrator, ModuleRegistrationContext context) {
            registrator.AddModule<CoreModule>();
            registrator.AddModule<SystemInfoModule>();
            registrator.AddModule<ReportsModule>();
        }

        public override void RegisterServices(ModuleServiceRegistry registrator, ModuleRegistrationContext context) {
            // This single instance is registered, so the container can supply it when it builds
            // CachedConfigReader.
            SingleServerConfigReader singleServerConfigReader = new SingleServerConfigReader();

            registrator.AddInstance<ISingleServerConfigReader>(singleServerConfigReader);

            registrator.AddSingleton<IMonitoringOptions, MonitoringOptions>();
            // Registered as a singleton, so every consumer shares one config cache and one
            // 15-second refresh clock.
            registrator.AddSingleton<Gardalor.Config.ICommonConfigReader, CachedConfigReader>();
            registrator.AddSingleton<IReportRegistry, ReportRegistry>();
        }
        public override void RegisterRequestProcessors(Gardalor.IRequestProcessorRegistrator registrator, ModuleRegistrationContext context) {
        }
    }
    class Program {
        private static void Main() {
            StartupContext context = new StartupContext(ServiceNames.MonitoringAgent);
            // GetCommandLineArgs includes the program path as its first element.
            ServiceHostFactory.Start<MonitoringModule>(new ServiceHost(new MonitoringService(), context), new StartupArguments(Environment.GetCommandLineArgs(), true)).Run();
        }
    }
}
