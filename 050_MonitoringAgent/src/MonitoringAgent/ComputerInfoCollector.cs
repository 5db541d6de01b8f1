/*
 * Every 300 seconds a thread-pool task samples CPU, memory use and per-adapter receive and send
 * rates. It stores a fresh ComputerInfo in the shared MonitoringState, but only while
 * IsMonitoringActive holds for the cached config. Each run goes through SafeUpdate, so any
 * exception is passed to the error reporter instead of escaping the task.
 */
using System;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using SylaFen.Json;

// ReSharper disable once CheckNamespace
namespace MonitoringAgent {
    internal class ComputerInfoCollector {
        private readonly MonitoringState state;
        private readonly PeriodicTaskRunner runner;
        private readonly Gardalor.Config.ICommonConfigReader configReader;
        private readonly SylaFen.Json.ComputerInfo currentInfo = new SylaFen.Json.ComputerInfo();
        private readonly int intervalSeconds = 300;
        private readonly m7PtxAxH3O98Jrwsbct.IMonitoringOptions options;
        private readonly m7PtxAxH3O98Jrwsbct.ISystemMonitor systemMonitor;

        public ComputerInfoCollector(MonitoringState monitoringState, m7PtxAxH3O98Jrwsbct.ISystemInfoSource systemInfoSource, Gardalor.Config.ICommonConfigReader commonConfigReader, m7PtxAxH3O98Jrwsbct.IMonitoringOptions monitoringOptions) {
            systemMonitor = systemInfoSource.GetSystemInfo().CreateMonitor();
            // 300 seconds times 1000 gives 300000 ms.
            runner = new PeriodicTaskRunner(RunUpdate, intervalSeconds * 1000);
            options = monitoringOptions;
            state = monitoringState;
            configReader = commonConfigReader;
        }

        public void Start() {
            runner.StartLoop();
        }

        private Task RunUpdate() {
            return Task.Run(SafeUpdate);
        }

        private void Update() {
            var config = configReader.GetCommonConfig();

            var snapshot = options.GetSnapshot();
            // When monitoring is inactive the state keeps whatever ComputerInfo was last stored.
            if (!CachedConfigReader.IsMonitoringActive(config, snapshot)) return;

            var usage = systemMonitor.GetResourceUsage();

            currentInfo.Cpu = usage.CpuUsage;

            long usedMemory = usage.TotalMemory - usage.FreeMemory;
            // Bytes become megabytes by dividing by 1024 twice. For example, 8589934592 total
            // minus 4294967296 free gives 4096.0.
            currentInfo.RamMb = usedMemory / 1024.0d / 1024.0d;
            currentInfo.TotalRamMb = usage.TotalMemory / 1024.0d / 1024.0d;

            // Adapter errors are caught here so CPU and RAM figures still get published. On
            // failure, Adapters keeps the list from the previous run.
            try {
                var interfaces = systemMonitor.GetNetworkInterfaces();
                currentInfo.Adapters = interfaces.Select(networkInfo => {
                    var adapter = networkInfo.Key;
                    var info = networkInfo.Value;

                    return new NetworkAdapterInfo(adapter.Description, info.GetReceiveRate(), info.GetSendRate());
                }).ToList();
            } catch (Exception e) {
                m7PtxAxH3O98Jrwsbct.ErrorReporter.Report(e, "SetNetworkList error.");
            }

            // Building a new object gives the state an instance that the next run will not
            // overwrite through currentInfo.
            var computerInfo = new ComputerInfo() {
                TotalRamMb = currentInfo.TotalRamMb,
                Adapters = currentInfo.Adapters,
                RamMb = currentInfo.RamMb,
                Cpu = currentInfo.Cpu
            };

            state.SetComputerInfo(computerInfo);
        }

        private void SafeUpdate() {
            try {
                Update();
            } catch (Exception exception) {
                m7PtxAxH3O98Jrwsbct.ErrorReporter.Report(exception, "Unforeseen error when updating computer information.");
            }
        }
    }
}
