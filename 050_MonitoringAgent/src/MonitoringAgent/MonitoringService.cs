using m7PtxAxH3O98Jrwsbct;

using Gardalor.Config;
using Gardalor.ConfigProviding;

// ReSharper disable once CheckNamespace
namespace MonitoringAgent {
    public class MonitoringService : IAgentService {
        private ISystemInfoSource systemInfoSource;
        private IMonitoringOptions monitoringOptions;
        private ICommonConfigReader configReader;
        private IReportRegistry reportRegistry;

        public void ResolveDependencies(IDependencyResolver resolver) {
            systemInfoSource = resolver.Resolve<ISystemInfoSource>();
            monitoringOptions = resolver.Resolve<IMonitoringOptions>();
            configReader = resolver.Resolve<ICommonConfigReader>();
            reportRegistry = resolver.Resolve<IReportRegistry>();
        }


        /// <summary>
        /// Three independent workers share one MonitoringState; this method returns right after
        /// starting them, so it does not wait for or track them, and Release stops none of them.
        /// </summary>
        public void Run(IServiceContext context) {
            var state = new MonitoringState();

            // Each worker receives the same config reader, so all of them observe the same
            // 15-second cache.
            var poller = new ServerInfoPoller(state, configReader, monitoringOptions);
            poller.Start();

            var collector = new ComputerInfoCollector(state, systemInfoSource, configReader, monitoringOptions);
            collector.Start();

            var publisher = new MonitoringPublisher(state, configReader, monitoringOptions, reportRegistry);
            publisher.Start();
        }

        public void Release() {
        }
    }
}
