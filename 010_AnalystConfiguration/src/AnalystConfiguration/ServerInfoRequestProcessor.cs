/*
 * Answers the "serverinfo" raw request with a serialized monitoring snapshot of the local server,
 * or with 403 when the license options disable monitoring. ServerStatusProviderHelper builds a
 * ServerInfo from the injected config reader, status service, reserving service and request
 * context. GetServerMonitoringInfo maps it into problem flags and derived figures such as write
 * speed, uptime and archive depth. It also adds lists of the connected clients and of the enabled
 * cameras bound to this server.
 */
using Gardalor.ClientServer.RemoteClientControl.Processors;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Gardalor;
using Gardalor.Config;
using Gardalor.ConfigProviding;
using MelteRo.Common.Monitoring;
using Gardalor.ClientServer;
using Gardalor.ClientServer.RemoteClientControl;
using Gardalor.Diagnostic;
using Gardalor.Monitoring;
using Gardalor.Monitoring.Extensions;
using Gardalor.RealTimeFrameProviding;
using AppEnvironment;
using EventUtilities;
using IRtChannelsProvider = Gardalor.RealTimeFrameProviding.IRtChannelsProvider;

namespace AnalystConfiguration
{
    [RawRequestProcessorRegInfo(RequestName = "serverinfo", NeedLicense = false, RequestProcessorType = typeof(ServerInfoRequestProcessor))]
    class ServerInfoRequestProcessor : DateTimeParser
    {
        private readonly ISingleServerConfigReader _serverConfigReader;
        private readonly IServerStatusService _serverStatusService;
        private readonly IAppServiceHost _serverProvidingService;
        private readonly IServerReserving _serverReserving;
        private readonly ClientRequestContext _platformServicesProvider;
        /// <summary>
        /// The only dependency that is not null-checked; it is passed on to
        /// CameraStatistics.GetStatistic.
        /// </summary>
        private readonly IRtChannelsProvider _channelsProvider;

        public ServerInfoRequestProcessor(IAppServiceHost serverProvidingService, ISingleServerConfigReader serverConfigReader, 
            IServerStatusService serverStatusService, IServerReserving serverReserving, ClientRequestContext platformServicesProvider, 
            IRtChannelsProvider channelsProvider)
        {
            if (serverProvidingService == null)
                throw new ArgumentNullException("serverProvidingService");
            if (serverConfigReader == null)
                throw new ArgumentNullException("serverConfigReader");
            if (serverStatusService == null) 
                throw new ArgumentNullException("serverStatusService");
            if (serverReserving == null)
                throw new ArgumentNullException("serverReserving");
            if (platformServicesProvider == null)
                throw new ArgumentNullException("platformServicesProvider");

            _serverProvidingService = serverProvidingService;
            _serverConfigReader = serverConfigReader;
            _serverStatusService = serverStatusService;
            _serverReserving = serverReserving;
            _platformServicesProvider = platformServicesProvider;
            _channelsProvider = channelsProvider;
        }

        public override void ProcessRequest()
        {
            // Checked first so that no server data is gathered when monitoring is off.
            var disableMonitoring = _serverProvidingService.LicenseProvider().GetGeneralProjectOptions().IsMonitoringDisabled;

            if (disableMonitoring)
            {
                SendRawTextResponse(HttpStatusCode.Forbidden, "Monitoring is disabled", true);
                return;
            }

            var serverInfo = ServerStatusProviderHelper.GetServerInfo(_serverConfigReader, _serverStatusService, _serverReserving, _platformServicesProvider);
            var response = RemoteClientLookup.SerializeObject(GetServerMonitoringInfo(serverInfo));

            SendRawTextResponse(HttpStatusCode.OK, response, true);
        }

        private ServerMonitoringInfo GetServerMonitoringInfo(ServerInfo info)
        {
            // True only when SMART data came back from every drive and all of them are correct
            // (see GetHddSmartCheckStatus).
            var noHddSmartChecks = GetHddSmartCheckStatus(info);

            var serverProblems = new ServerProblemsInfo
            {
                NoConfigSynchronization = info.UnavailableConfigSynchronization,
                ArchiveErrors = new ArchiveErrors(
                    info.IsErrorInDbSaving,
                    info.IsErrorInFramesSaving,
                    info.IsErrorInAllDrivesCorrupted,
                    new bool?(StorageDiskHealth.DegradedDisksCount > 0),
                    !noHddSmartChecks)
            };

            // Any one of the three overload states sets the flag; otherwise it keeps its default.
            if (info.SubSystemStates.AnalyseSystemOverload || info.SubSystemStates.ArchiveOverload || info.SubSystemStates.ClientServerOverload)
                serverProblems.SubSystemsOverload = true;

            // Only these ten license-related problems set LicenseProblem; any other ServerProblem
            // value leaves it unset.
            if (info.ServerProblem == ServerProblems.LicenseIsExpired || info.ServerProblem == ServerProblems.NoAnalyticsLicense ||
                info.ServerProblem == ServerProblems.NoLicense || info.ServerProblem == ServerProblems.LicenseInstalledForAnotherMotherboard ||
                info.ServerProblem == ServerProblems.NoNvrLicense || info.ServerProblem == ServerProblems.LicenseChannelsCountExceeded ||
                info.ServerProblem == ServerProblems.LicenseChannelsCountExceededByCurrentDvr || info.ServerProblem == ServerProblems.LicenseChannelsCountExceededByProject ||
                info.ServerProblem == ServerProblems.StandaloneLicenseForAnotherMotherboard || info.ServerProblem == ServerProblems.LicenseUpdatesExpired)
                serverProblems.LicenseProblem = true;

            serverProblems.ReservedModeActivated = info.IsReservedModeActivated;

            // DateTime.MinValue means no recording time is known, and the depth is then 0.
            // Otherwise it is the days since the latest record, e.g. a record 36 hours ago gives
            // 1.5. The subtraction from UtcNow assumes the stored time is UTC.
            var lastRecordingArchiveDepthDays = info.ServerLatestRecordTime != DateTime.MinValue ? (DateTime.UtcNow - info.ServerLatestRecordTime).TotalDays : 0;

            return new ServerMonitoringInfo()
            {
                ServerVersion = info.ServerVersion,
                ServerEdition = info.MacroscopEdition.ToString(),
                ServerState = info.ServerState.ToString(),
                ArchiveSizeMb = info.TotalArchiveSizeInMb,
                ArchiveWriteSpeedMBps = info.ArchiveWriteBytesPerSecond / 1024.0 / 1024.0,
                ArchiveDepthDays = lastRecordingArchiveDepthDays,
                UptimeHours = (DateTime.UtcNow - info.ServerInitTime).TotalHours,
                Clients = GetActualLocalServerClients(),
                Cameras = GetActualLocalServerCameras(),
                Cpu = info.PerformServerInfo.MacroscopCpu,
                RamMb = info.PerformServerInfo.MacroscopRam,
                IsReplicationServer = info.IsReplicationServer,
                Threads = info.PerformServerInfo.ThreadsCount,
                Problems = serverProblems
            };
        }

        /// <summary>
        /// Returns false as soon as any drive reports incorrect. Returns true only when every drive
        /// reported correct, which includes an empty list. Returns null when the list is null, or
        /// when some drive gave no value and none was incorrect.
        /// </summary>
        private static bool? GetHddSmartCheckStatus(ServerInfo info)
        { 
            if (info.HardDrivesSMART == null)
                return null;

            var gotInformationFromAllDrives = true;

            foreach (var driveInfo in info.HardDrivesSMART)
            {
                if (!driveInfo.IsDriveCorrect.HasValue)                                    
                    gotInformationFromAllDrives = false;                    
                
                if (driveInfo.IsDriveCorrect.HasValue && driveInfo.IsDriveCorrect.Value == false)                                    
                    return false;                
            }

            if (gotInformationFromAllDrives)
                return true;

            return null;
        }

        private List<ConnectedClientInfo> GetActualLocalServerClients()
        {
            try
            {
                // Opens a new storage session on each request.
                var remoteClients = _serverProvidingService.StorageConnector().CreateStorageSession().GetRemoteClientsInfo();

                var desktopClients = remoteClients.
                                     GetAllDesktopClientsInfo().
                                     Select(remoteClientInfo =>
                                            {
                                                var connectionInfo = remoteClientInfo.RemoteConnectionInfo;

                                                return new ConnectedClientInfo(connectionInfo.IpAddress, connectionInfo.DisplayName, connectionInfo.ClientId, ClientType.Desktop);
                                            }).
                                     ToList();

                // Desktop clients come from GetAllDesktopClientsInfo(), while mobile and web
                // clients are gathered across all entries of AllServersRemoteClients; a null list
                // counts as empty.
                var mobileAndWebClients = remoteClients.AllServersRemoteClients.
                                          SelectMany(info => info.MobileAndWebClients??new List<RemoteConnectionInfo>()).
                                          Select(connectionInfo => new ConnectedClientInfo(connectionInfo.IpAddress, connectionInfo.DisplayName, connectionInfo.ClientId, connectionInfo.ClientType));
                
                desktopClients.AddRange(mobileAndWebClients);
                return desktopClients;
            }
            catch (Exception e)
            {
                ErrorLog.LogError(e, "GetActualLocalServerClients");

                return new List<ConnectedClientInfo>();
            }
        }

        private List<CameraStatistic> GetActualLocalServerCameras()
        {
            var cameras = new List<CameraStatistic>();
            var singleServerConfig = _serverConfigReader.TryGetSingleServerConfig();

            // Without a single-server config the camera list is empty rather than an error.
            if (singleServerConfig == null)
                return cameras;

            var monitorConfig = singleServerConfig.Config;
            // The first server in the single-server config is treated as the local one for binding
            // checks.
            var serverId = monitorConfig.Servers.First().Id;
            var channelsConfig = monitorConfig.ChannelsConfig;
            var channelInfo = ChannelEventPublisher.GetChannelInfo();

            foreach (var secChannel in channelsConfig.SecChannels)
            {
                // Disabled channels are left out of the statistics.
                if (secChannel.IsDisabled)
                    continue;

                var bindings = monitorConfig.ChannelsBindings[secChannel.Id];

                // Channels bound to another server are skipped, so only channels bound to this
                // server are counted.
                if (bindings.ServerId != serverId)
                    continue;

                var cameraStatistic = CameraStatistics.GetStatistic(secChannel, channelInfo, _channelsProvider);

                cameras.Add(cameraStatistic);
            }

            return cameras;
        }        
    }
}
