using Gardalor.ClientServer.RemoteClientControl;
using Gardalor.Config;
using Gardalor.ConfigProviding;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Gardalor;

namespace AppEnvironment
{
    /// <summary>
    /// The server's state as the monitoring request reports it: version, edition and state of the
    /// server, its process figures (CPU, memory, threads, start time), and the reserve mode.
    /// </summary>
    [Serializable]

    public class ServerStatusProviderHelper
    {
        private static readonly object CpuLock = new object();
        private static TimeSpan _lastCpu;
        private static DateTime _lastSample;

        public static ServerInfo GetServerInfo(ISingleServerConfigReader _serverConfigReader, IServerStatusService _serverStatusService, IServerReserving _serverReserving, ClientRequestContext _platformServicesProvider)
        {
            var process = Process.GetCurrentProcess();
            var config = _serverConfigReader.TryGetSingleServerConfig();
            // This server is the first of its own config; its licence is the one stored with it.
            var licence = config?.Config?.Servers.FirstOrDefault()?.LicParams;
            return new ServerInfo
            {
                ServerVersion = typeof(ServerStatusProviderHelper).Assembly.GetName().Version.ToString(),
                MacroscopEdition = licence?.ProductEdition ?? ProductEditions.Unknown,
                ServerState = _serverStatusService.ServerState,
                TotalArchiveSizeInMb = 0.0,
                ArchiveWriteBytesPerSecond = 0.0,
                ServerLatestRecordTime = DateTime.MinValue,
                ServerInitTime = process.StartTime.ToUniversalTime(),
                PerformServerInfo = new PerformServerInfo
                {
                    MacroscopCpu = SampleCpu(process),
                    MacroscopRam = process.WorkingSet64 / 1024.0 / 1024.0,
                    ThreadsCount = process.Threads.Count
                },
                HardDrivesSMART = null,
                UnavailableConfigSynchronization = false,
                SubSystemStates = new SubSystemStates(),
                ServerProblem = licence == null || licence.ProductEdition == ProductEditions.Unknown ? ServerProblems.NoLicense : ServerProblems.None,
                IsReservedModeActivated = _serverReserving.IsReservedModeActived
            };
        }

        /// <summary>CPU use of this process in percent of the machine since the previous call (since start on the first).</summary>
        private static double SampleCpu(Process process)
        {
            lock (CpuLock)
            {
                var now = DateTime.UtcNow;
                var cpu = process.TotalProcessorTime;
                var since = _lastSample == default(DateTime) ? process.StartTime.ToUniversalTime() : _lastSample;
                var used = (cpu - _lastCpu).TotalMilliseconds;
                var wall = (now - since).TotalMilliseconds * Environment.ProcessorCount;
                _lastCpu = cpu;
                _lastSample = now;
                return wall <= 0 ? 0 : Math.Min(100, Math.Max(0, used * 100 / wall));
            }
        }
    }
}
