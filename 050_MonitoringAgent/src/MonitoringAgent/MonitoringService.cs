/*
 * Takes its dependencies from the service provider in Handle. On Dispatch it starts a poller, a
 * collector and a publisher, all built around one shared MonitoringState. Handle must run before
 * Dispatch, otherwise the three workers receive null dependencies.
 */
using m7PtxAxH3O98Jrwsbct;
using AppServices;

using Gardalor.Config;
using Gardalor.ConfigProviding;

// ReSharper disable once CheckNamespace
namespace MonitoringAgent {
    public class MonitoringService : CommandHandler {
        private ISystemInfoSource systemInfoSource;
        private IMonitoringOptions monitoringOptions;
        private ICommonConfigReader configReader;
        private IReportRegistry reportRegistry;

        public void Handle(ServiceProvider resolver) {
            systemInfoSource = resolver.GetService<ISystemInfoSource>();
            monitoringOptions = resolver.GetService<IMonitoringOptions>();
            configReader = resolver.GetService<ICommonConfigReader>();
            reportRegistry = resolver.GetService<IReportRegistry>();
        }


        public void Dispatch(CommandRequest context) {
            // Because all three workers share this one instance, what the poller and collector
            // write is what the publisher reads.
            var state = new MonitoringState();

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
