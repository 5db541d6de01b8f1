/*
 * Answers an archive-fragments request for one camera by querying up to three archives in parallel
 * and returning the distinct fragments found. HandleAsync reads the server configuration and
 * starts three tasks through CollectFragments. Each task calls GetFragmentsInfo, which sends the
 * query to a local archive when the server id matches this server, and to a remote request
 * otherwise. All tasks add to one concurrent bag, and the handler reads that bag only after the
 * wait returns.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Gardalor.Archiving;
using Gardalor.ClientServer;
using Gardalor.Config;
using Gardalor.ConfigProviding;
using Gardalor.MessengerBotIntegration.DataTransferObject;
using Gardalor.Network;
using Gardalor.NewArchive;
using Gardalor.Util;
using EventAttachments;
using MessengerBotCommon;
using MessengerBotIntegration.SmartAssistant.RequestParameters;
using MessengerBotIntegration.SmartAssistant.Types;
using MessengerBotIntegration.SmartAssistant.Types.RestTypes;

namespace SmartAssistantHandlers
{
    /// <summary>
    /// Handles one request; the fragment bag lives as long as the handler instance and is shared by
    /// the three collecting tasks.
    /// </summary>
    internal class ArchiveFragmentsHandler
        : RequestHandlerBase<GetArchiveFragmentsRequestParameters,
            PayloadWrapper<IEnumerable<ArchiveFragment>>>
    {
        /// <summary>
        /// Written concurrently by the tasks started in HandleAsync, which is why this is a
        /// thread-safe bag rather than a list.
        /// </summary>
        private readonly ConcurrentBag<ArchiveFragment> _archiveFragments = new ConcurrentBag<ArchiveFragment>();
        private readonly ArchiveSettings _archiveSettings;
        private readonly IServersConfigReader _serversConfigReader;
        /// <summary>
        /// Fetched once from the archive settings at construction and reused for every local
        /// archive query.
        /// </summary>
        private readonly ArchiveRecordProvider _mobProvider;
        private readonly ErrorLogger log = ServiceNames.Diagnostics2;

        public ArchiveFragmentsHandler(
            ISmartAssistantClient smartAssistantClient,
            SmartAssistantRequest smartAssistantRequest,
            ArchiveSettings archiveSettings,
            IServersConfigReader serversConfigReader)
            : base(smartAssistantClient, smartAssistantRequest)
        {
            _archiveSettings = archiveSettings;
            _serversConfigReader = serversConfigReader;
            _mobProvider = _archiveSettings.GetMobileProvider();
        }

        protected override async Task<PayloadWrapper<IEnumerable<ArchiveFragment>>> HandleAsync(
            GetArchiveFragmentsRequestParameters smartAssistantRequestParameters)
        {
            var serversConfig = _serversConfigReader.GetConfig();
            // The same channel binding supplies the primary server, used for the main and frames
            // archives, and the reserved server read on the next line.
            var cameraShortServerId = serversConfig.ChannelBindings[smartAssistantRequestParameters.CameraId].ServerId;
            var cameraReservedShortServerId = serversConfig.ChannelBindings[smartAssistantRequestParameters.CameraId].ReservedServerId;

            var aggregator = new TaskAggregator();
            aggregator.StartNew(string.Empty, () =>
                CollectFragments(
                    cameraShortServerId,
                    smartAssistantRequestParameters.CameraId,
                    ArchiveTypes.Main,
                    smartAssistantRequestParameters.RequestedDateTimeUtc,
                    serversConfig));
            // The reserved server is queried for the reserved archive; an empty reserved id makes this
            // task yield nothing.
            aggregator.StartNew(string.Empty, () =>
                CollectFragments(
                    cameraReservedShortServerId,
                    smartAssistantRequestParameters.CameraId,
                    ArchiveTypes.Reserved,
                    smartAssistantRequestParameters.RequestedDateTimeUtc,
                    serversConfig));
            // The frames archive is also read from the primary server, so a camera without a
            // reserved server gets two real queries, both against its primary server.
            aggregator.StartNew(string.Empty, () =>
                CollectFragments(
                    cameraShortServerId,
                    smartAssistantRequestParameters.CameraId,
                    ArchiveTypes.FramesJpegMp4V1,
                    smartAssistantRequestParameters.RequestedDateTimeUtc,
                    serversConfig));

            // The result is built from whatever the bag holds when this wait returns; 15000 is
            // also the timeout given to each remote request.
            await aggregator.WaitAllAsync(15000);

            // Removes duplicates by ArchiveFragment's own equality, so a fragment reported by more
            // than one archive appears once; the bag's order is not kept.
            var filteredFragments = new HashSet<ArchiveFragment>();
            foreach (var archiveFragment in _archiveFragments)
            {
                if (!filteredFragments.Contains(archiveFragment))
                {
                    filteredFragments.Add(archiveFragment);
                }
            }

            // The status is always OK: failed or empty queries only shrink the payload, down to an
            // empty set.
            return new PayloadWrapper<IEnumerable<ArchiveFragment>>
            {
                Code = HttpStatusCode.OK,
                ErrorMessage = string.Empty,
                Payload = filteredFragments,
            };
        }

        /// <summary>
        /// Returns an empty sequence for Guid.Empty, so an unset server adds no fragments and
        /// raises no error.
        /// </summary>
        private IEnumerable<ArchiveFragment> GetFragmentsInfo(
            Guid shortServerId,
            Guid cameraId,
            ArchiveTypes type,
            DateTime requestedUtcDateTime,
            ServersConfig serversConfig)
        {
            if (shortServerId == Guid.Empty)
            {
                return Enumerable.Empty<ArchiveFragment>();
            }

            if (_archiveSettings.GetShortServerId() == shortServerId)
            {
                // The local archive is read directly for the requested archive type.
                return GetLocalFragmenInfoByType(type, cameraId, requestedUtcDateTime);
            }

            // An id that is absent from Servers gives null here; CollectFragments catches and logs
            // the exception that follows.
            var secServer = serversConfig.Servers.FirstOrDefault(server => server.Id == shortServerId);
            var serverUrls = secServer.GetServerUrls(NetworkProtocol.Http);

            // Remote servers are queried for the archive type that was passed in.
            return GetServerFragmentsInfoUsingTcp(serverUrls, cameraId, type, requestedUtcDateTime);
        }

        /// <summary>
        /// Sends one fragments request with the caller's auth info and reads a single object back.
        /// Anything other than a VideoFragment array, null included, gives an empty result. Each
        /// fragment becomes an ArchiveFragment built from its begin and end link timestamps.
        /// </summary>
        private IEnumerable<ArchiveFragment> GetServerFragmentsInfoUsingTcp(
            ServerUrls serverUrl,
            Guid cameraId,
            ArchiveTypes type,
            DateTime requestedUtcDateTime)
        {
            var archiveFragments = Enumerable.Empty<ArchiveFragment>();
            var fragmentsRequest = new ServerCore.GetFragmentsRudeRequest
            {
                ServerUrls = serverUrl, ChannelId = cameraId, ArchiveType = type, MediaType = MediaTypes.Video, QueryTimeUtc = requestedUtcDateTime, AuthInfo = GetAuthInfo(),
                TimeoutMs = 15000
            };

            using (var reader = new ServerRequestExecutor(fragmentsRequest))
            {
                if (!(reader.GetNextObject() is VideoFragment[] receivedFragments))
                {
                    return archiveFragments;
                }

                // ToList runs inside the using block, so the list is complete before the executor
                // is disposed.
                archiveFragments = receivedFragments
                    .Select(fragment => new ArchiveFragment(fragment.begLink.Timestmp, fragment.endLink.Timestmp))
                    .ToList();
            }

            return archiveFragments;
        }

        /// <summary>
        /// Runs a record-fragments query for one archive type through the mobile provider; a null
        /// runner or a null record set gives an empty result.
        /// </summary>
        private IEnumerable<ArchiveFragment> GetLocalFragmenInfoByType(ArchiveTypes archiveType, Guid cameraId, DateTime requestedDateTimeUtc)
        {
            IEnumerable<ArchiveFragment> archiveFragments = Enumerable.Empty<ArchiveFragment>();

            var query = new GetRecordFragmentsRequest(archiveType, MediaTypes.Video, cameraId);
            // A C# using block accepts a null resource, so the null check inside runs without a
            // disposal error.
            using (var queryRunner = _mobProvider.enqueueArchiveQuery(query))
            {
                if (queryRunner == null)
                {
                    return archiveFragments;
                }

                var receivedFragments = queryRunner.GetRecordsForDateTime(requestedDateTimeUtc);
                if (receivedFragments != null)
                {
                    archiveFragments = receivedFragments
                        .Select(fragment => new ArchiveFragment(fragment.FromTimeUtc, fragment.ToTimeUtc))
                        .ToList();
                }
            }

            return archiveFragments;
        }

        /// <summary>
        /// Entry point of each task. Exceptions are logged with the server, camera and archive type
        /// and then swallowed, so one failing archive does not fail the whole request.
        /// </summary>
        private void CollectFragments(Guid shortServerId, Guid cameraId, ArchiveTypes type, DateTime requestedDateTimeUtc, ServersConfig config)
        {
            try
            {
                // Both helper paths return finished lists, so an exception from them happens
                // before any fragment from that archive is added.
                foreach (var fragment in GetFragmentsInfo(shortServerId, cameraId, type, requestedDateTimeUtc, config))
                {
                    _archiveFragments.Add(fragment);
                }
            }
            catch (Exception ex)
            {
                log.LogExceptionMessage(ex, $"Error when receiving fragments from the server {shortServerId}.Camera ID: {cameraId}.Archive type: {type}");
            }
        }
    }
}
