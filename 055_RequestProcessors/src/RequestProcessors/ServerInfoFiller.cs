/*
 * Collects the server's current state into a ServerInfoEx passed in by the caller, reading from
 * ServerCoreAccessor, the injected config, license and reserving services, and the platform's
 * performance and CPU providers. FillServerInfo writes the fields in a fixed sequence; memory
 * counters, CPU clock rate, the config and archive block, and the cached drive list each sit in
 * their own try block. A failure in one of those blocks is logged and leaves only that block's
 * remaining fields unwritten. The object keeps no state between calls apart from the dependencies
 * it receives in its constructor.
 */
using System;
using System.Collections.Generic;
using Gardalor.ClientServer;
using Gardalor.Config;
using Gardalor.ConfigProviding;
using Gardalor.PlatformDependent.PerfomanceCounters.Exceptions;
using Gardalor.PlatformDependent.SystemDeviceInfo.Exceptions;
using ServerCore;
using StreamBuffers;

namespace RequestProcessors
{
    /// <summary>
    /// Класс - вспомогательный. Заполняет ServerInfo.
    /// </summary>
    public class ServerInfoFiller
    {
        /// <summary>
        /// Dependencies read on every FillServerInfo call; the constructor rejects null for the
        /// first five, and the two license dependencies are stored as passed.
        /// </summary>
        private readonly ISingleServerConfigReader singleServerConfigReader;
        private readonly IEnabledState serverStatusService;
        private readonly IpDevicePackInfo ipDevicePackInfo;
        private readonly RequestContext platformServicesProvider;
        private readonly IServerReserving serverReserving;
        private readonly ApiClientFactory moduleLicenseController;
        private readonly ILicenseParametersReader licenseParametersReader;

        public ServerInfoFiller(ISingleServerConfigReader serverConfigReader,
            IEnabledState serverStatusService, IpDevicePackInfo ipDevicePackInfo,
                RequestContext platformServicesProvider, IServerReserving serverReserving, 
                ApiClientFactory moduleLicenseController, ILicenseParametersReader licParamsReader)
        {
            if (serverConfigReader == null)
                throw new ArgumentNullException("serverConfigReader");
            if (serverStatusService == null)
                throw new ArgumentNullException("serverStatusService");
            if (ipDevicePackInfo == null)
                throw new ArgumentNullException("ipDevicePackInfo");
            if (platformServicesProvider == null)
                throw new ArgumentNullException("platformServicesProvider");

            if (serverReserving == null)
                throw new ArgumentNullException("serverReserving");

            singleServerConfigReader = serverConfigReader;
            this.serverStatusService = serverStatusService;
            this.ipDevicePackInfo = ipDevicePackInfo;
            this.platformServicesProvider = platformServicesProvider;
            this.serverReserving = serverReserving;
            this.moduleLicenseController = moduleLicenseController;
            this.licenseParametersReader = licParamsReader;
        }

        /// <summary>
        /// Fills result in place and returns nothing, so fields this method never writes (such as
        /// ClientIp) keep whatever the caller put there.
        /// </summary>
        public void FillServerInfo(ServerInfoEx result)
        {
            result.ServerId = ServerCoreAccessor.GetServerId();
            // Port, replication, edition and client auto-update fields are written only when
            // server settings exist; without settings they keep their prior values on result.
            if (ServerCoreAccessor.GetServerSettings() != null)
            {
                PortPair serverPortSettings = singleServerConfigReader.GetPortSettings();
                result.ServerPort = serverPortSettings.GetServerPort();
                result.SslServerPort = serverPortSettings.GetSslServerPort();

                result.IsReplicationServer = ServerCoreAccessor.IsReplicationMode();
                result.IsEnableManualReplication = ServerCoreAccessor.IsEnableManualReplication();
                result.MacroscopEdition = ServerCoreAccessor.GetServerSettings().MacroscopEdition;
                result.IsClientAutoUpdateEnabled = ServerCoreAccessor.GetServerSettings().IsClientAutoUpdateEnabled;
            }

            result.UnavailableConfigSynchronization = serverStatusService.IsReady();

            result.ServerInitTime = ServerCoreAccessor.GetWorkingTime();
            result.ServerState = ServerCoreAccessor.GetServerState();

            result.ServerArchiveProblemsDescription = ServerCoreAccessor.GetArchiveProblemsDescription();
            result.ServerStateDescription = ServerCoreAccessor.GetStateDescription();
            result.IncorrectConfigProblem = ServerCoreAccessor.GetIncorrectConfigProblem();
            result.ServerProblem = ServerCoreAccessor.GetServerProblem();
            result.SubSystemStates = ServerCoreAccessor.GetSubSystemStates();
            result.LicenseParameters = moduleLicenseController.GetAPIViaProtectionParams();
            result.LicenseInformation = licenseParametersReader.LicenseInformation;
            // A server without a key has no LicenseInformation: its info still goes out (the request
            // needs no licence), without a licence id.
            result.LicenseId = licenseParametersReader.LicenseInformation?.LicenseId;

            result.HardDrivesSMART = ServerCoreAccessor.GetSmartState();

            result.ConfigurationProtocolVersion = 13;
            result.ServerVersion = "3.6.84";
            result.IsSpecialVersion = SpecialVersionChecker.IsSpecialVersion();
            result.Is64BitOperatingSystem = Environment.Is64BitOperatingSystem;
            result.Is64BitProcess = Environment.Is64BitProcess;

            result.IsCloudVersion = AnalyticsFeatureSwitch.HasVscCloudPlugin();

            // Only MemoryStatusReadException is caught here; if GetMemoryStatus throws, neither
            // TotalRamBytes nor PerformServerInfo is written, and any other exception type leaves
            // the method.
            try
            {
                PerformanceSnapshot platformPerfomanceCounterProvider =
                    platformServicesProvider.GetPerformanceCounterHub().GetPerfomanceCounterProvider();

                MemoryStatus extendedMemoryStatus = platformPerfomanceCounterProvider.GetMemoryStatus();
                result.TotalRamBytes = extendedMemoryStatus.TotalPhysicalMemory;

                result.PerformServerInfo = PerformanceInfoFactory.GetPerformanceServerInfo(platformPerfomanceCounterProvider);
            }
            catch (MemoryStatusReadException exception)
            {
                LoggerFactory.LogError(exception, "");
            }

            result.CoreNumber = Environment.ProcessorCount;
            // A null pack version becomes a null string instead of causing a call on null.
            result.IpDevicePackVersion = (ipDevicePackInfo.Version != null) ? ipDevicePackInfo.Version.ToString() : null;

            CpuInfo cpuInfoProvider = platformServicesProvider.GetSystemDeviceInfo().GetCpuInfoProvider();

            try
            {
                // GetClockRate's result is cast to uint; a CpuInfoException leaves ClockRate
                // unwritten, while the following fields are still filled.
                result.ClockRate = ((uint)(cpuInfoProvider.GetClockRate()));
            }
            catch (CpuInfoException exception)
            {
                LoggerFactory.LogError(exception, "");
            }
            result.ClientUpdateVersion = ClientUpdateInfo.GetClientVersionForUpdate().ToString();

            // When no single-server config can be read, a newly constructed CommonConfig stands in
            // so the block below still has an object to query.
            SingleServerConfig res = singleServerConfigReader.TryGetSingleServerConfig();

            CommonConfig commonConfig = res != null ? res.Config : new CommonConfig("");

            // One catch covers the whole block, so an exception at any step (for example in
            // GetUsedLicParams) skips every later assignment here, including the archive figures.
            try
            {
                result.UsedLicenses = LicenseCheckHelper.GetUsedLicParams(commonConfig, ServerCoreAccessor.GetServerId());

                result.ConfigId = commonConfig.Id;
                result.ConfigName = commonConfig.Name;
                result.ConfigRevId = commonConfig.RevId;
                result.ConfigTimeStamp = commonConfig.TimeStamp;
                result.IsReservedModeActivated = serverReserving.IsReservedModeActived;
                result.IsDatabaseUnavailable = false;

                // ServerName is set only when the config both lists this server id and returns a
                // non-null server for it; otherwise it is left untouched.
                if (commonConfig.HasServer(ServerCoreAccessor.GetServerId()))
                {
                    if (commonConfig.GetServer(ServerCoreAccessor.GetServerId()) != null)
                        result.ServerName = commonConfig.GetServer(ServerCoreAccessor.GetServerId())
                            .Name;
                }

                ArchiveManager archiveInfo = ServerCoreAccessor.GetArchiveService();
                if (archiveInfo != null)
                {
                    // A missing latest record time is reported as DateTime.MinValue rather than
                    // null.
                    result.ServerLatestRecordTime = archiveInfo.GetServerLatestRecordTime() ?? DateTime.MinValue;
                    result.TotalArchiveSizeInMb = archiveInfo.GetTotalArchiveSizeInMb();
                    result.ArchiveWriteBytesPerSecond = archiveInfo.GetArchiveWriteBytesPerSecond();
                    result.ArchiveWriteVideoFramesPerSecond = archiveInfo.GetArchiveWriteVideoFramesPerSecond();
                    result.ArchiveWriteSoundFramesPerSecond = archiveInfo.GetArchiveWriteSoundFramesPerSecond();
                    result.IsErrorInFramesSaving = archiveInfo.GetIsErrorInFramesSaving();
                    result.IsErrorInDbSaving = archiveInfo.GetIsErrorInDbSaving();
                    result.IsErrorInAllDrivesCorrupted = archiveInfo.GetIsErrorInAllDrivesCorrupted();
                    result.ArchiveWritingDriveTypes = archiveInfo.GetArchiveWritingDriveTypes();
                }
            }
            catch (Exception exception)
            {
                LoggerFactory.LogError(exception, "fdoidfodfkd");
            }

            // Server settings are fetched again here, and this step is isolated in its own try so
            // a failure while cloning the drive list does not affect anything filled above.
            try
            {
                ServerSettings srvSettings = ServerCoreAccessor.GetServerSettings();
                if (srvSettings != null)
                {
                    List<ArchiveDriveSettings> cachedLogicDrives = srvSettings.archiveDrivesList;
                    if (cachedLogicDrives != null)
                    {
                        // result receives the list returned by LogicDriveListHelper.Clone, not the
                        // settings' own archiveDrivesList field; a null list leaves
                        // CachedLogicDrives untouched.
                        result.CachedLogicDrives = LogicDriveListHelper.Clone<List<ArchiveDriveSettings>>(cachedLogicDrives);
                    }
                }
            }
            catch (Exception exception)
            {
                LoggerFactory.LogError(exception, "fdifdidfiodfi");
            }
        }
        
    }
}
