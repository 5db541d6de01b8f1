/*
 * Builds the server status report for clients in one static ServerInfoEx that every call reuses
 * and returns. Versions, edition, ports, init time and server problem are filled only on the first
 * call. Replication, reserve, subsystem, SMART, performance, state and config timestamp are
 * refreshed on every call. Archive throughput and error flags are also refreshed each call, while
 * latest record time and total archive size are re-queried at most once per interval. All callers
 * share and change the same object without locking.
 */
using System;
using Gardalor.Util;
using ServerCore;
using Gardalor.Config;
using Gardalor.ConfigProviding;
using Gardalor.ClientServer;

using TimeHelper = ServerCore.TimeHelper;
namespace RequestProcessors
{
    public static class ServerInfoProvider2
    {
        private static ServerInfoEx cachedInfo;
        /// <summary>
        /// Two minutes, that is 120000 ms, between the slower archive queries.
        /// </summary>
        private static readonly int archiveStatsIntervalMs = (int)TimeSpan.FromMinutes(2.0).TotalMilliseconds;
        /// <summary>
        /// Passed by reference to TimeHelper.HasElapsed together with the interval to gate the slow
        /// archive queries.
        /// </summary>
        private static int lastArchiveStatsTime;

        public static ServerInfo GetServerInfo(ISingleServerConfigReader configReader, IEnabledState enabledState, IServerReserving serverReserving, RequestContext context)
        {
            // Set up once; later calls never refresh these fields, including ServerProblem.
            if (cachedInfo == null)
            {
                cachedInfo = new ServerInfoEx
                {
                    ConfigurationProtocolVersion = 13,
                    ServerVersion = "3.6.84",
                    BrirarelEdition = ServerCoreAccessor.GetEditionInfo().BrirarelEdition,
                    ServerPort = configReader.GetPortSettings().B6j3QNFRYFE(),
                    SslServerPort = configReader.GetPortSettings().hnx3QKjFJ7B(),
                    ServerInitTime = ServerCoreAccessor.GetWorkingTime(),
                    ServerProblem = ServerCoreAccessor.GetServerProblem()
                };
            }
            cachedInfo.IsReplicationServer = ServerCoreAccessor.IsReplicationMode();
            cachedInfo.IsReservedModeActivated = serverReserving.IsReservedModeActived;
            cachedInfo.UnavailableConfigSynchronization = enabledState.IsReady();
            cachedInfo.SubSystemStates = ServerCoreAccessor.GetSubSystemStates();
            cachedInfo.IncorrectConfigProblem = ServerCoreAccessor.GetIncorrectConfigProblem();
            cachedInfo.HardDrivesSMART = ServerCoreAccessor.GetSmartState();
            ArchiveManager archiveManager = ServerCoreAccessor.GetArchiveService();
            CommonConfig config = configReader.TryGetSingleServerConfig().Config;
            ApplyingDateTime lastApplyingConfigDateTime = enabledState.GetLastApplyingConfigDateTime();
            PerformanceServerInfo performanceServerInfo = PerformanceInfoFactory.GetPerformanceServerInfo(context.GetPerformanceCounterHub().GetPerfomanceCounterProvider());
            // The worst frame-creation timings come from the last config application and are
            // placed onto the performance info built fresh on this call.
            performanceServerInfo.WorstAverageTimePoCreateFrameInMilliseconds = lastApplyingConfigDateTime.WorstAverageTimePoCreateFrameInMilliseconds;
            performanceServerInfo.WorstAverageTimePoCreateFrameTime = lastApplyingConfigDateTime.WorstAverageTimePoCreateFrameTime;
            cachedInfo.PerformServerInfo = performanceServerInfo;
            cachedInfo.ServerState = ServerCoreAccessor.GetServerState();
            cachedInfo.ConfigTimeStamp = config.TimeStamp;
            // Without an archive service, the archive fields keep whatever values the cached
            // object already held.
            if (archiveManager != null)
            {
                cachedInfo.ArchiveWriteBytesPerSecond = archiveManager.GetArchiveWriteBytesPerSecond();
                cachedInfo.IsErrorInDbSaving = archiveManager.GetIsErrorInDbSaving();
                cachedInfo.IsErrorInFramesSaving = archiveManager.GetIsErrorInFramesSaving();
                cachedInfo.IsErrorInAllDrivesCorrupted = archiveManager.GetIsErrorInAllDrivesCorrupted();
                if (TimeHelper.HasElapsed(ref lastArchiveStatsTime, archiveStatsIntervalMs))
                {
                    // A null latest record time is reported as DateTime.MinValue.
                    cachedInfo.ServerLatestRecordTime = archiveManager.oA95r8fLJIi() ?? DateTime.MinValue;
                    cachedInfo.TotalArchiveSizeInMb = archiveManager.GetTotalArchiveSizeInMb();
                }
            }
            return cachedInfo;
        }
    }
}
