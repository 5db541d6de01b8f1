/*
 * Answers a diagnostic request with a snapshot of server state: channel health counted from the
 * camera statistics of enabled channels, general server info from a provider built over the
 * injected services, and the server id. All the gathering happens in the validation hook, which
 * stores the response in a field. The result step only returns that field, so it depends on
 * validation having run first on the same instance. Any failure while gathering is returned as the
 * validation error instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Gardalor;
using Gardalor.ClientServer;
using Gardalor.Config;
using Gardalor.ConfigProviding;
using Gardalor.MessengerBotIntegration.DataTransferObject;
using Gardalor.Monitoring;
using Gardalor.RealTimeFrameProviding;
using MessengerBotIntegration.SmartAssistant.RequestProcessors;
using ApiContract = EventAttachments.ApiContractAttribute;
using SingleObjectRequest = ServerCore.SingleObjectRequest;
using IRtChannelsProvider = Gardalor.RealTimeFrameProviding.IRtChannelsProvider;
using IInventoryProvider = aXDAXIdGllOaXcuGlAAu.IInventoryProvider;
using ITimeSource = MessengerBotCommon.ITimeSource;
using IDeviceRegistry = AppServices.IDeviceRegistry;
using ArchiveSettings = MessengerBotCommon.ArchiveSettings;
using IServerInfoProvider = aXDAXIdGllOaXcuGlAAu.IServerInfoProvider;
using ServerInfoProvider = aXDAXIdGllOaXcuGlAAu.ServerInfoProvider;
using ServerInfoDependencies = aXDAXIdGllOaXcuGlAAu.ServerInfoDependencies;

namespace MessengerBotIntegration.SmartAssistant.RequestProcessors
{
    [Serializable]
    [ApiContract]
    internal class ServerDiagnosticInfoRequest : SingleObjectRequest
    {
        /// <summary>
        /// Targets the given server with an empty object id and the default auth info, so the
        /// request carries no identity of its own.
        /// </summary>
        public ServerDiagnosticInfoRequest(ServerUrls serverUrls)
            : base(serverUrls, Guid.Empty, AuthInfo.GetDefault())
        {
        }
    }
}

namespace SmartAssistantHandlers
{
    [RequestProcessorRegInfo(NeedAuth = false, NeedConfig = false, NeedLicense = false, CanExecuteWhenIncorrectState = false)]
    internal class ServerDiagnosticInfoProcessor : SingleObjectRequestProcessor<ServerDiagnosticInfoRequest, ServerInfoResponse>
    {
        private readonly ArchiveSettings _archiveSettings;
        private readonly ISingleServerConfigReader _serverConfigReader;
        private readonly IRtChannelsProvider _rtChannelsProvider;
        private readonly IInventoryProvider _inventoryProvider;
        private readonly ITimeSource _timeSource;
        private readonly IDeviceRegistry _deviceRegistry;
        private readonly IServerReserving _serverReserving;
        private readonly ILicenseParametersReader _licenseParametersReader;
        /// <summary>
        /// Holds the response built by the last successful _ValidateRequestSafe call and is read
        /// back by ProcessAndGetResult; it is null until such a call completes.
        /// </summary>
        private ServerInfoResponse _serverInfoResponse;

        public ServerDiagnosticInfoProcessor(ArchiveSettings archiveSettings, ISingleServerConfigReader serverConfigReader, IRtChannelsProvider rtChannelsProvider,
            IInventoryProvider inventoryProvider, ITimeSource timeSource, IDeviceRegistry deviceRegistry, IServerReserving serverReserving,
            ILicenseParametersReader licenseParametersReader)
        {
            _archiveSettings = archiveSettings;
            _serverConfigReader = serverConfigReader;
            _rtChannelsProvider = rtChannelsProvider;
            _inventoryProvider = inventoryProvider;
            _timeSource = timeSource;
            _deviceRegistry = deviceRegistry;
            _serverReserving = serverReserving;
            _licenseParametersReader = licenseParametersReader;
        }

        /// <summary>
        /// Returns null on success and the caught exception otherwise, so every step below reports
        /// failure through the return value rather than by throwing.
        /// </summary>
        protected override Exception _ValidateRequestSafe(ServerDiagnosticInfoRequest request)
        {
            try
            {
                // Channel health is computed before server info and server id, so a failure here
                // skips both of them.
                var channelsConfig = _serverConfigReader.TryGetSingleServerConfig().Config.ChannelsConfig;
                var channelsInfo = GetChannelsInfo(channelsConfig);
                var serverInfo = GetSystemProviderManager().GetServerInfo();
                var serverId = _serverConfigReader.TryGetServerId();

                // The field is assigned only after every step has succeeded, so a failed
                // validation leaves any earlier value untouched.
                _serverInfoResponse = new ServerInfoResponse { ChannelsInfo = channelsInfo, ServerInfo = serverInfo, ServerId = serverId };
            }
            catch (Exception ex)
            {
                return ex;
            }

            return null;
        }

        protected override ServerInfoResponse ProcessAndGetResult(ServerDiagnosticInfoRequest request)
        {
            // Returns the snapshot taken during validation without gathering anything again.
            return _serverInfoResponse;
        }

        /// <summary>
        /// Builds a new provider on every call from the injected services, so nothing is kept
        /// between requests.
        /// </summary>
        private IServerInfoProvider GetSystemProviderManager()
        {
            return new ServerInfoProvider(
                new ServerInfoDependencies(
                    _serverConfigReader,
                    _inventoryProvider,
                    _timeSource,
                    _deviceRegistry,
                    _serverReserving,
                    _archiveSettings,
                    _licenseParametersReader));
        }

        /// <summary>
        /// A channel counts as broken when its statistic reports any status other than Connected or
        /// Undefined, so an undetermined status is not treated as a failure. For example, five
        /// enabled channels with two Connected, one Undefined and two in other states give
        /// BrokenChannelsCount 2 and TotalChannelsCount 5. Disabled channels appear in neither
        /// count.
        /// </summary>
        private ChannelsInfo GetChannelsInfo(ChannelsConfig channelsConfig)
        {
            var brokenChannelsName = new List<string>();
            var enabledChannels = channelsConfig.SecChannels.Where(x => !x.IsDisabled).ToList();
            var results = GetCameraStatistics(enabledChannels);

            foreach (var result in results)
            {
                if (result.ConnectionStatus != CameraStatus.Connected && result.ConnectionStatus != CameraStatus.Undefined)
                {
                    brokenChannelsName.Add(result.Name);
                }
            }

            // The broken count is taken from the same list that supplies the names, so the count
            // and the names always agree.
            return new ChannelsInfo { BrokenChannelsCount = brokenChannelsName.Count, TotalChannelsCount = enabledChannels.Count, BrokenChannelsName = brokenChannelsName };
        }

        /// <summary>
        /// Creates one statistic per enabled channel, in input order, and all of them share one
        /// statistics provider taken from the archive settings.
        /// </summary>
        private List<CameraStatistic> GetCameraStatistics(IEnumerable<SecChannel> secChannels)
        {
            var statistics = new List<CameraStatistic>();
            var cameraStatisticsProvider = _archiveSettings.GetCameraStatisticsProviderImpl();

            foreach (var channel in secChannels)
            {
                // Disabled channels are skipped here as well, so a caller passing an unfiltered
                // list still gets statistics only for enabled channels.
                if (channel.IsDisabled)
                    continue;

                var cameraStatistics = CameraStatisticsFactory.CreateStatistic(channel, cameraStatisticsProvider, _rtChannelsProvider);
                statistics.Add(cameraStatistics);
            }

            return statistics;
        }
    }
}
