/*
 * Samples process CPU, total CPU, memory and network load on a background thread and exposes the
 * latest results. Unless performance counters are disabled in the debug parameters, the
 * constructor starts CollectCounters. That loop builds a TotalCpuCounter and a ProcessCpuCounter,
 * then every three seconds takes a sample, reads memory through IMemoryReader, and reads
 * per-interface speed and bandwidth through INetworkMetrics. The results go into three fields that
 * the getters return, and Dispose cancels the loop.
 */
using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;
using System.Threading;
using Gardalor;
using Gardalor.Util;
using m7PtxAxH3O98Jrwsbct;

namespace ActiveDirectoryAuth
{
    internal class PerformanceProvider : IPerformanceProvider, IDisposable
    {
        /// <summary>
        /// These three fields are replaced by new objects on each pass, so a getter returns one
        /// finished sample. They keep their default values until the first pass completes, or for
        /// good when collection is disabled.
        /// </summary>
        private ProcessSample processSample;
        private SharedLoad sharedLoad;
        private Dictionary<NetworkInterface, NetworkLoad> networkLoads;

        private volatile CancellationTokenSource cancellation;

        private readonly IMemoryReader memoryReader;
        private readonly INetworkMetrics networkMetrics;

        public ProcessSample GetProcessSample()
        {
            return processSample;
        }

        public SharedLoad GetSharedLoad()
        {
            return sharedLoad;
        }

        public Dictionary<NetworkInterface, NetworkLoad> GetNetworkLoads()
        {
            return networkLoads;
        }

        public PerformanceProvider(IMemoryReader memoryCounter, INetworkMetrics cpuCounter)
        {
            memoryReader = memoryCounter;
            networkMetrics = cpuCounter;

            cancellation = new CancellationTokenSource();

            // With counters disabled, no thread starts and the getters keep returning default
            // values.
            if (DebugParams.Instance.DebugServerParams.DisablePerformanceCounters)
                return;

            ThreadWrapper.Run(CollectCounters, "PerformanceProvider thread", ThreadPriority.BelowNormal);
        }

        public void Dispose()
        {
            cancellation.Cancel();
            cancellation?.Dispose();
        }

        private void CollectCounters(ThreadArgs args)
        {
            var errorCount = 0;
            while (!cancellation.IsCancellationRequested)
            {
                try
                {
                    using (var processCpuCounter = new TotalCpuCounter())
                    {
                        using (var processPerfCounter = new ProcessCpuCounter())
                        {
                            // Gives both counters a non-zero interval since their construction
                            // before the first sample.
                            ThreadUtils.SleepSmart(100);

                            while (!cancellation.IsCancellationRequested)
                            {
                                var processCounters = processPerfCounter.TakeSample();
                                var cpuTotal = processCpuCounter.GetUsagePercent();
                                var memPhys = memoryReader.ReadMemoryStatus();
                                var sharedCpuLoad = new SharedLoad(cpuTotal, memPhys.GetTotalBytes(), memPhys.GetFreeBytes());

                                // A negative total CPU or free-memory value is treated as a failed
                                // sample. The exception leads, after the error delay, to both
                                // counters being recreated by the outer loop.
                                if (cpuTotal < 0 || memPhys.GetFreeBytes() < 0)
                                    throw new GardalorException();

                                var netWorkCounters = new Dictionary<NetworkInterface, NetworkLoad>();

                                foreach (var nic in NetworkInterface.GetAllNetworkInterfaces())
                                {
                                    // Null, loopback and down interfaces are skipped.
                                    if (nic == null || nic.NetworkInterfaceType == NetworkInterfaceType.Loopback || nic.OperationalStatus == OperationalStatus.Down)
                                        continue;
                                    
                                    var channelContainer = networkMetrics.GetLinkSpeedMbps(nic);
                                    // With NetworkBandwidthProvider this keeps per-interface
                                    // state, so an interface reports 0 on the first pass it
                                    // appears in.
                                    var transferContainer = networkMetrics.GetBandwidthMbps(nic);
                                    var networkCounters = new NetworkLoad(channelContainer, transferContainer);
                                    netWorkCounters.Add(nic, networkCounters);
                                }

                                // Results are published only after every reading has succeeded, so
                                // a failure part-way leaves the previous sample in place.
                                processSample = processCounters;
                                sharedLoad = sharedCpuLoad;
                                networkLoads = netWorkCounters;

                                ThreadUtils.SleepSmart(3000);
                            }
                        }
                    }
                }
                catch (OperationCanceledException)
                {
                    break;
                }
                catch (Exception ex)
                {
                    errorCount++;
                    // Logs the 1st, 181st, 361st and so on. With the three-second delay, that is
                    // roughly once every nine minutes of continuous errors.
                    if (errorCount % 180 == 1)
                    {
                        AppLog.ExmRWlpQOA(ex, $"Error when receiving a shared CPU load ({errorCount})");
                    }

                    ThreadUtils.SleepSmart(3000);
                }
            }
        }
    }
}
