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
        private static readonly int archiveStatsIntervalMs = (int)TimeSpan.FromMinutes(2.0).TotalMilliseconds;
        private static int lastArchiveStatsTime;

        public static ServerInfo GetServerInfo(ISingleServerConfigReader configReader, IEnabledState enabledState, IServerReserving serverReserving, RequestContext context)
        {
            if (cachedInfo == null)
            {
                cachedInfo = new ServerInfoEx
                {
                    ConfigurationProtocolVersion = 13,
                    ServerVersion = "3.6.84",
                    BrirarelEdition = AddressEncoder.JJQE2Vf1CK().BrirarelEdition,
                    ServerPort = configReader.GetPortSettings().B6j3QNFRYFE(),
                    SslServerPort = configReader.GetPortSettings().hnx3QKjFJ7B(),
                    ServerInitTime = AddressEncoder.HuOEcRtJ48(),
                    ServerProblem = AddressEncoder.DLLELgIY5N()
                };
            }
            cachedInfo.IsReplicationServer = AddressEncoder.f8nE8Q0a00();
            cachedInfo.IsReservedModeActivated = serverReserving.IsReservedModeActived;
            cachedInfo.UnavailableConfigSynchronization = enabledState.IsReady();
            cachedInfo.SubSystemStates = AddressEncoder.fafEIpOYs3();
            cachedInfo.IncorrectConfigProblem = AddressEncoder.xp5EsAcXXi();
            cachedInfo.HardDrivesSMART = AddressEncoder.TvBE1U7Go0();
            ArchiveManager archiveManager = AddressEncoder.GetArchiveService();
            CommonConfig config = configReader.TryGetSingleServerConfig().Config;
            ApplyingDateTime lastApplyingConfigDateTime = enabledState.GetLastApplyingConfigDateTime();
            PerformanceServerInfo performanceServerInfo = PerformanceInfoFactory.g83XK0n4pw(context.kmX5pdjxdRJ().VW65HRoQI3L());
            performanceServerInfo.WorstAverageTimePoCreateFrameInMilliseconds = lastApplyingConfigDateTime.WorstAverageTimePoCreateFrameInMilliseconds;
            performanceServerInfo.WorstAverageTimePoCreateFrameTime = lastApplyingConfigDateTime.WorstAverageTimePoCreateFrameTime;
            cachedInfo.PerformServerInfo = performanceServerInfo;
            cachedInfo.ServerState = AddressEncoder.BW0EhQw0it();
            cachedInfo.ConfigTimeStamp = config.TimeStamp;
            if (archiveManager != null)
            {
                cachedInfo.ArchiveWriteBytesPerSecond = archiveManager.CSr5rnCK7sk();
                cachedInfo.IsErrorInDbSaving = archiveManager.aIG5bl63T1G();
                cachedInfo.IsErrorInFramesSaving = archiveManager.iZk5bdADdDL();
                cachedInfo.IsErrorInAllDrivesCorrupted = archiveManager.pG75bWWF7Bk();
                if (TimeHelper.HasElapsed(ref lastArchiveStatsTime, archiveStatsIntervalMs))
                {
                    cachedInfo.ServerLatestRecordTime = archiveManager.oA95r8fLJIi() ?? DateTime.MinValue;
                    cachedInfo.TotalArchiveSizeInMb = archiveManager.aGr5rKQwuej();
                }
            }
            return cachedInfo;
        }
    }
}
