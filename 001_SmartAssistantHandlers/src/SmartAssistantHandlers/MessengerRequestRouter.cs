/*
 * Picks the processor for a messenger request by its type name and builds a fresh one on every
 * call. The constructor takes the shared services once, and the per-request client passed to
 * GetRequestProcessor goes into each processor it creates, so processors are not reused across
 * requests. Both frame request types share the same frame provider and differ only in how the
 * frame is fetched. Server-info requests also get a newly assembled server info provider.
 */
using System;
using Gardalor.Config;
using Gardalor.ConfigProviding;
using IRtChannelsProvider = Gardalor.RealTimeFrameProviding.IRtChannelsProvider;
using Gardalor.RealTimeFrameProviding;

namespace SmartAssistantHandlers
{
    class MessengerRequestRouter : IMessengerBotRouter, EventAttachments.IBotComponent
    {
        private readonly ICommonConfigReader _iCommonConfigReader;
        private readonly ISingleServerConfigReader _iConfigFilesHandler;
        /// <summary>
        /// Stored from the constructor's iRealTimeFrameProvider argument and used only by the
        /// server-info handler.
        /// </summary>
        private readonly IRtChannelsProvider _iRealTimeChannelsProvider;
        /// <summary>
        /// Same type as _iConfigFilesHandler but kept separately: this one feeds the server info
        /// dependencies, while _iConfigFilesHandler goes to the frame processors and the request
        /// handler.
        /// </summary>
        private readonly ISingleServerConfigReader _iServerConfigReader;
        private readonly aXDAXIdGllOaXcuGlAAu.IInventoryProvider _iServerStatusService;
        private readonly MessengerBotCommon.ITimeSource _iIpDevicePackInfo;
        private readonly AppServices.IDeviceRegistry _iPlatformServicesProvider;
        private readonly IServerReserving _iServerReserving;
        private readonly MessengerBotCommon.ArchiveSettings _iVideoServerProvider;
        private readonly MessengerBotCommon.IFrameProvider _iDecodingFrameProvider;
        private readonly ILicenseParametersReader _iLicenseParametersProvider;

        public MessengerRequestRouter(ICommonConfigReader iCommonConfigReader, ISingleServerConfigReader iConfigFilesHandler, IRtChannelsProvider iRealTimeFrameProvider, ISingleServerConfigReader iServerConfigReader, aXDAXIdGllOaXcuGlAAu.IInventoryProvider iServerStatusService, MessengerBotCommon.ITimeSource iIpDevicePackInfo, AppServices.IDeviceRegistry iPlatformServicesProvider, IServerReserving iServerReserving, MessengerBotCommon.ArchiveSettings iVideoServerProvider, MessengerBotCommon.IFrameProvider iDecodingFrameProvider, ILicenseParametersReader iLicenseParametersProvider, MessengerBotCommon.DecodingFrameProvider sortTasksProvider)
        {
            // Each checked dependency throws ArgumentNullException before any field is assigned,
            // so construction stops before anything is stored.
            if (iCommonConfigReader == null)
            {
                throw new ArgumentNullException("commonConfigReader");
            }
            if (iConfigFilesHandler == null)
            {
                throw new ArgumentNullException("singleServerConfigReader");
            }
            if (iRealTimeFrameProvider == null)
            {
                throw new ArgumentNullException("realTimeChannelsProvider");
            }
            if (iServerConfigReader == null)
            {
                throw new ArgumentNullException("serverConfigReader");
            }
            if (iServerStatusService == null)
            {
                throw new ArgumentNullException("serverStatusService");
            }
            if (iIpDevicePackInfo == null)
            {
                throw new ArgumentNullException("ipDevicePackInfo");
            }
            if (iPlatformServicesProvider == null)
            {
                throw new ArgumentNullException("platformServicesProvider");
            }
            if (iServerReserving == null)
            {
                throw new ArgumentNullException("serverReserving");
            }
            if (iVideoServerProvider == null)
            {
                throw new ArgumentNullException("videoServerProvider");
            }
            if (iDecodingFrameProvider == null)
            {
                throw new ArgumentNullException("decodingFrameProvider");
            }

            _iCommonConfigReader = iCommonConfigReader;
            _iConfigFilesHandler = iConfigFilesHandler;
            _iRealTimeChannelsProvider = iRealTimeFrameProvider;
            _iServerConfigReader = iServerConfigReader;
            _iServerStatusService = iServerStatusService;
            _iIpDevicePackInfo = iIpDevicePackInfo;
            _iPlatformServicesProvider = iPlatformServicesProvider;
            _iServerReserving = iServerReserving;
            _iVideoServerProvider = iVideoServerProvider;
            _iDecodingFrameProvider = iDecodingFrameProvider;
            _iLicenseParametersProvider = iLicenseParametersProvider;
        }

        public IRequestProcessor GetRequestProcessor(string requestType, IMessengerBotClient iVideoServerRequester)
        {
            // Null is rejected here so ToLowerInvariant below never runs on it.
            if (requestType == null)
            {
                throw new ArgumentNullException(nameof(requestType));
            }

            // Matching ignores case: "GetArchiveFrame" and "GETARCHIVEFRAME" both lower to
            // "getarchiveframe".
            switch (requestType.ToLowerInvariant())
            {
                case "getrealtimeframe":
                    // Real-time and archive processors get identical arguments; only their
                    // GetFrame overrides differ.
                    return new RealTimeFrameProcessor(_iCommonConfigReader, _iConfigFilesHandler, iVideoServerRequester, _iDecodingFrameProvider);
                case "getarchiveframe":
                    return new ArchiveFrameProcessor(_iCommonConfigReader, _iConfigFilesHandler, iVideoServerRequester, _iDecodingFrameProvider);
                case "getserverinfo":
                    // The server info provider and its dependency bundle are rebuilt on each
                    // request, from seven of the stored services.
                    aXDAXIdGllOaXcuGlAAu.ServerInfoProvider serverInfoProvider = new aXDAXIdGllOaXcuGlAAu.ServerInfoProvider(new aXDAXIdGllOaXcuGlAAu.ServerInfoDependencies(_iServerConfigReader, _iServerStatusService, _iIpDevicePackInfo, _iPlatformServicesProvider, _iServerReserving, _iVideoServerProvider, _iLicenseParametersProvider));
                    // The handler also takes the real-time channels provider and archive settings
                    // directly, besides the server info provider.
                    return new MessengerRequestHandler(_iConfigFilesHandler, serverInfoProvider, _iRealTimeChannelsProvider, iVideoServerRequester, _iVideoServerProvider);
                default:
                    // An unrecognized type is logged as a warning and then thrown, so callers get
                    // no processor and must handle the exception.
                    MessengerBotCommon.ErrorReporter.GetLogger("MessengerBotService").LogWarning("Unknown request type " + requestType);

                    throw new ArgumentOutOfRangeException("Unknown request type " + requestType);

            }
        }
    }
}
