/*
 * Routes each incoming assistant request to a new processor chosen by the request's Type text. The
 * factory receives the shared services once in its constructor and hands each processor only the
 * ones it needs, together with the request and, for most processors, the client. A type that
 * matches no case is logged as an error and rejected with an exception.
 */
using System;
using EventAttachments;
using MessengerBotCommon;

namespace SmartAssistantHandlers
{
	class SmartAssistantRequestProcessorFactory : ISmartAssistantRouter, IBotComponent
    {
        private readonly IPersonApiProvider _personApiProvider;
        private readonly IQueueApiProvider _queueApiProvider;
        private readonly RequestProcessors.IMobilePushService _notificationService;
        private readonly FaceEventService _faceEventService;
        private readonly IBotSession _botSession;
        private readonly ArchiveConnection _archiveConnection;
        private readonly IChannelHost _channelHost;
        private readonly IFrameDataProvider _frameDataProvider;
        private readonly Gardalor.Config.IAuthorizator _authorizator;
        private readonly ArchiveSettings _archiveSettings;
        private readonly Gardalor.ConfigProviding.IServersConfigReader _serversConfigReader;

        /// <summary>
        /// Each dependency is stored as given, and none is checked for null here.
        /// </summary>
        public SmartAssistantRequestProcessorFactory(
            IBotSession botSession,
            ArchiveConnection archiveConnection,
            IChannelHost channelHost,
            IFrameDataProvider frameDataProvider,
            IPersonApiProvider personApiProvider,
            IQueueApiProvider queueApiProvider,
            RequestProcessors.IMobilePushService notificationService,
            FaceEventService faceEventService,
            Gardalor.Config.IAuthorizator authorizator,
            ArchiveSettings archiveSettings
            , Gardalor.ConfigProviding.IServersConfigReader serversConfigReader
            )
        {
            _botSession = botSession;
            _archiveConnection = archiveConnection;
            _channelHost = channelHost;
            _frameDataProvider = frameDataProvider;
            _personApiProvider = personApiProvider;
            _queueApiProvider = queueApiProvider;
            _notificationService = notificationService;
            _faceEventService = faceEventService;
            _authorizator = authorizator;
            _archiveSettings = archiveSettings;
            _serversConfigReader = serversConfigReader;
        }

        /// <summary>
        /// Each call returns a fresh processor, so no processor state carries over between
        /// requests; only the injected services are shared.
        /// </summary>
        public IInitializable GetRequestProcessor(
            Gardalor.MessengerBotIntegration.DataTransferObject.SmartAssistantRequest smartAssistantRequest,
            ISmartAssistantClient smartAssistantClient)
        {
            // A null request fails at once with ArgumentNullException, before any lookup or
            // logging.
            if (smartAssistantRequest == null)
                throw new ArgumentNullException(nameof(smartAssistantRequest));

            // Type is lowercased with the invariant culture, so matching ignores case and does not
            // depend on the machine's culture: GetFaces and GETFACES both reach the getfaces case.
            string methodName = smartAssistantRequest.Type.ToLowerInvariant();
            switch (methodName)
            {
                case "getfaces":
                    return new GetPersonsRequestProcessor(_personApiProvider, smartAssistantRequest, smartAssistantClient);
                case "getfacesbyname":
                    return new GetPersonsByNameRequestProcessor(_personApiProvider, smartAssistantRequest, smartAssistantClient);
                case "getface":
                    return new GetPersonRequestProcessor(_personApiProvider, smartAssistantRequest, smartAssistantClient);
                case "getgroups":
                    return new GetGroupsHandler(_personApiProvider, smartAssistantRequest, smartAssistantClient);
                case "getqueues":
                    return new GetQueuesRequestProcessor(_queueApiProvider, smartAssistantRequest, smartAssistantClient);
                case "getgroup":
                    return new GetGroupHandler(_personApiProvider, smartAssistantRequest, smartAssistantClient);
                case "updatepersongroup":
                    return new UpdatePersonGroupRequestHandler(_personApiProvider, smartAssistantRequest, smartAssistantClient);
                case "addface":
                    return new AddPersonRequestProcessor(_personApiProvider, smartAssistantRequest, smartAssistantClient);
                case "deleteface":
                    return new DeletePersonHandler(_personApiProvider, smartAssistantRequest, smartAssistantClient);
                // These two type names contain a slash and must match it exactly after
                // lowercasing, as in ShowWhen/FaceSeen.
                case "showwhen/faceseen":
                    return new PersonSearchProcessor(smartAssistantClient, smartAssistantRequest, _botSession, _archiveConnection, _frameDataProvider);
                case "notifywhen/facecome":
                    // This processor and the search one above take the client first and the
                    // request second, the reverse of the person API processors.
                    return new SubscribeOnPersonNotificationHandler(smartAssistantClient, smartAssistantRequest, _channelHost, _notificationService);
                case "getsysteminfo":
                    return new GetSystemInfoHandler(smartAssistantClient, smartAssistantRequest, _botSession, _authorizator);
                case "sendpushnotifications":
                    // The push handler receives only the face event service and the request, with
                    // no client.
                    return new SendPushNotificationsHandler(_faceEventService, smartAssistantRequest);
                case "getuser":
                    return new GetCurrentUserRequestProcessor(smartAssistantClient, smartAssistantRequest, _authorizator);
                case "getarchivefragments":
                    return new ArchiveFragmentsHandler(smartAssistantClient, smartAssistantRequest, _archiveSettings, _serversConfigReader);
            }

            // The unmatched type is logged before the exception is thrown, and the log keeps the
            // type text as received rather than lowercased.
            ServiceNames.Diagnostics2.Error("Unknown request type " + smartAssistantRequest.Type);
            throw new ArgumentOutOfRangeException("Unknown request type " + smartAssistantRequest.Type);
        }
    }
}
