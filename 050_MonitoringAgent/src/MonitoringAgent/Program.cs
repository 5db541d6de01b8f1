using Gardalor.ConfigProviding;
using System;
using AZYRfJa48GymIsdIMfQ;
using m7PtxAxH3O98Jrwsbct;

// ReSharper disable once CheckNamespace
namespace MonitoringAgent {

    /// <summary>
    /// The base gets an empty string while logging, settings and storage are each initialised under
    /// the application name, in that order.
    /// </summary>
    class StartupContext : StartupContextBase {
        public StartupContext(string applicationName) : base(string.Empty) {
            InitializeLogging(applicationName);
            InitializeSettings(applicationName);
            InitializeStorage(applicationName);
        }
    }
    /// <summary>
    /// Only services and sub-modules are registered here; this agent serves no requests, so the
    /// request processor hook stays empty.
    /// </summary>
    class MonitoringModule : ModuleBase {
        public override void RegisterSubModules(ISubModuleRegistrator registrator, IModuleContext context) {
            registrator.Register<CoreModule>();
            registrator.Register<SystemInfoModule>();
            registrator.Register<ReportsModule>();
        }

        public override void RegisterServices(IServiceRegistrator registrator, IModuleContext context) {
            // A single reader instance is registered so that every consumer of
            // ISingleServerConfigReader, including the cached reader, shares it.
            SingleServerConfigReader singleServerConfigReader = new SingleServerConfigReader();

            registrator.RegisterInstance<ISingleServerConfigReader>(singleServerConfigReader);

            registrator.Register<IMonitoringOptions, MonitoringOptions>();
            // Consumers asking for ICommonConfigReader get the caching wrapper instead of reading
            // settings directly.
            registrator.Register<Gardalor.Config.ICommonConfigReader, CachedConfigReader>();
            registrator.Register<IReportRegistry, ReportRegistry>();
        }
        public override void RegisterRequestProcessors(Gardalor.IRequestProcessorRegistrator registrator, IModuleContext context) {
        }
    }
    class Program {
        private static void Main() {
            StartupContext context = new StartupContext(ServiceNames.MonitoringAgent);
            // The service is bound to the startup context built above, so that context must exist
            // before the host is created.
            ServiceHost.Create<MonitoringModule>(new ContextBoundService(new MonitoringService(), context), new CommandLineArguments(Environment.GetCommandLineArgs(), true)).Run();
        }
    }
}
