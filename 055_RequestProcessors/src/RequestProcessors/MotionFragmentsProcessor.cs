/*
 * Serves the authenticated motionfragments request. GetRequestArgs first parses and authorizes the
 * query. If a target server URL is given, the query is replayed against that server's
 * motionfragments endpoint and its raw bytes are returned. Otherwise motion events are read from
 * the local archive, in batches of at most FindMaxCamerasCount channels and possibly from two
 * archive types, merged by MotionFragmentBuilder and written through a ResponseFormatter. Failures
 * go through RequestServeFailed, after which nothing else is written.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using Gardalor;
using Gardalor.Archiving;
using Gardalor.ClientServer;
using Gardalor.ClientServer.RawProcessors.MotionFragments;
using Gardalor.Config;
using Gardalor.NewArchive;
using Gardalor.RealTimeFrameProviding;
using ServerCore;

namespace RequestProcessors
{
    [RawRequestProcessorRegInfo(RequestName = "motionfragments", NeedAuth = true, NeedLicense = true, RequestProcessorType = typeof(MotionFragmentsProcessor))]
    internal class MotionFragmentsProcessor : RequestProcessorBase
    {
        /// <summary>
        /// The maximum number of channels per archive FindEvents call; GetArchiveEvents splits the
        /// requested ids into batches of this size.
        /// </summary>
        private const int FindMaxCamerasCount = 5;

        private readonly IAuthorizator m_authorizator;
        private readonly ApiClientFactory m_archiveMediaProvider;
        private readonly ArchiveContextHolder m_archiveContextHolder;
        private readonly MotionFragmentBuilder m_motionFragmentBuilder;

        public MotionFragmentsProcessor(IAuthorizator authorizator, ApiClientFactory archiveMediaProvider,
            ArchiveContextHolder archiveContextHolder)
        {
            m_authorizator = authorizator;
            m_archiveMediaProvider = archiveMediaProvider;
            m_archiveContextHolder = archiveContextHolder;
            m_motionFragmentBuilder = new MotionFragmentBuilder();
        }

        public override void ProcessRequest()
        {
            ActivityLog.Write("MotionFragments");

            // On false, GetRequestArgs has already set the failure status, so returning here
            // writes no body.
            if (!GetRequestArgs(out MonitoringServerSettings requestArgs))
                return;

            var webSerializer = ResponseFormatter.Create(InputParameters, HttpListenerContext.HttpParameters, true);
            //Если задан параметр targetserverurl - отправляем запрос на этот сервер, иначе формируем ответ в json-формате
            if (requestArgs.Urls.IsUrlsNullOrEmpty() == false)
            {
                SendRequestToTargetServer(requestArgs.Urls, webSerializer);
            }
            else //Формируем ответ в json-формате
            {
                // The settings fields carry this request's values: LastUpdateTime is fromtime,
                // LastSyncTime is totime, ServerIds are the camera ids, ServerLimit is limit and
                // Revision is mergetolerancesec.
                var motionFragments = RetrieveMotionFragmentsFromArchive(requestArgs.LastUpdateTime, requestArgs.LastSyncTime,
                    requestArgs.ServerIds, requestArgs.ServerLimit, requestArgs.Revision);

                var result = webSerializer.Serialize(motionFragments);
                // Content length comes from the UTF-8 byte count rather than the string length, so
                // non-ASCII text still matches.
                var resultBytes = Encoding.UTF8.GetBytes(result);

                ResponseStream.SetContentType(webSerializer.GetContentType());
                ResponseStream.SetContentLength64(resultBytes.Length);
                ResponseStream.OutputStream.Write(resultBytes, 0, resultBytes.Length);
            }
        }

        private List<MotionFragment> RetrieveMotionFragmentsFromArchive(DateTime sinceTime, DateTime toTime,
            List<Guid> channelsIds, int limit, int mergeToleranceSec)
        {
            // Searching six minutes before sinceTime catches events that began earlier but were
            // still running at sinceTime; the SkipWhile below trims the ones that ended before it.
            int searchMarginMinutes = 6;
            var searchSinceTime = sinceTime.AddMinutes(-searchMarginMinutes);
            var withoutOverlapEvents = GetArchiveEvents(searchSinceTime, toTime, channelsIds, limit, ArchiveTypes.MotionFragment);
            var events = new List<IArchiveEvent>();
            // The merged-motion archive type is queried only when the current archive lists it;
            // otherwise events stays empty.
            if (IsArchiveConfigContainStorageApiSource(m_archiveContextHolder))
            {
                events = GetArchiveEvents(searchSinceTime, toTime, channelsIds, limit, ArchiveTypes.StorageApiMergedMotion);
            }
            // Both sources can return the same event, so Distinct drops those the comparer judges
            // equal before ordering by event time. SkipWhile removes only the leading events that
            // end before sinceTime and keeps everything from the first one that does not.
            var foundedMotionFragments = withoutOverlapEvents.Concat(events)
                .Distinct(new ArchiveEventComparer())
                .OrderBy(x => x.RawEvent.EventTime)
                .SkipWhile(x => ((MotionDetectedEvent)x.RawEvent).EndMotionTimeUtc < sinceTime);
            List<MotionFragment> motionFragments;
            // The tolerance arrives in seconds and the builder takes milliseconds, so 5 becomes
            // 5000. Zero or negative takes the no-gap path, where only touching or overlapping
            // events merge.
            if (mergeToleranceSec > 0)
            {
                //Очень плохо, надо переделать архив, чтобы он поддерживал нужную выборку из источников
                motionFragments = m_motionFragmentBuilder.BuildFragmentsWithGap(foundedMotionFragments, mergeToleranceSec * 1000, limit);
            }
            else
            {
                motionFragments = m_motionFragmentBuilder.BuildFragments(foundedMotionFragments, limit);
            }
            return motionFragments;
        }

        private List<IArchiveEvent> GetArchiveEvents(DateTime sinceTime, DateTime toTime,
            List<Guid> channelsIds, int limit,
            ArchiveTypes types)
        {
            var events = new List<IArchiveEvent>();

            // Example: 12 channel ids need Ceiling(12/5) = 3 requests, for 5, 5 and 2 channels; an
            // empty list makes no request and returns an empty list. The limit applies to each
            // request, so the combined list can exceed it before the builder trims it.
            var numberOfArchiveRequestsNeeded = (int)Math.Ceiling(channelsIds.Count / (double)FindMaxCamerasCount);
            for (var i = 0; i < numberOfArchiveRequestsNeeded; i++)
            {
                var currChannelIds = channelsIds.Skip(i * FindMaxCamerasCount)
                    .Take(FindMaxCamerasCount)
                    .ToList();
                var options = BuildFindOptionsForTimeInterval(sinceTime, toTime, currChannelIds, types, limit);

                var currEvents = FindEvents(options);

                events.AddRange(currEvents);
            }

            return events;
        }

        private List<IArchiveEvent> FindEvents(FindSpecialEventsOptions options)
        {
            List<IArchiveEvent> events;
            m_archiveMediaProvider.ArchiveMedia.FindEvents(options, out events);
            return events;
        }

        private FindSpecialEventsOptions BuildFindOptionsForTimeInterval(
            DateTime sinceTimeUtc,
            DateTime toTimeUtc, List<Guid> cameraIds, ArchiveTypes archiveType,
            int limit)
        {
            // Selects exactly the given cameras, every event category and only
            // MotionDetectedEvent, identified by its type GUID.
            var selectedCameras = SelectedItemsStrict<Guid>.CreateStrictSelective(cameraIds);
            var selectedEvents = SelectedItems<EventCategories>.CreateAll();
            var eventType = typeof (MotionDetectedEvent).GUID;

            var options = new FindSpecialEventsOptions(selectedCameras,
                eventType, selectedEvents,
                sinceTimeUtc, toTimeUtc, true, 0, limit,
                null, archiveType, null,
                true, null);

            return options;
        }

        private bool IsArchiveConfigContainStorageApiSource(ArchiveContextHolder archiveContextHolder)
        {
            // A missing snapshot entry, a null info or a null type list all count as having no
            // merged-motion source.
            var currentArchiveId = m_archiveMediaProvider.ArchiveId;
            ArchiveServerInfo currentArchiveInfo;
            if (archiveContextHolder.ArchivesSnapshot.TryGetValue(currentArchiveId, out currentArchiveInfo) == false)
            {
                return false;
            }

            if (currentArchiveInfo == null)
            {
                return false;
            }

            return currentArchiveInfo.AvailableArchiveTypes != null &&
                   currentArchiveInfo.AvailableArchiveTypes.Contains(ArchiveTypes.StorageApiMergedMotion);
        }

        private void SendRequestToTargetServer(ServerUrls serverUrls, ResponseFormatter webSerializer)
        {
            // The local and external addresses get the same path and query string.
            var localUrl = BuildTargetServerUrl(serverUrls.LocalUrl);
            var externalUrl = BuildTargetServerUrl(serverUrls.ExternalUrl);

            var fixedServerUrls = new ServerUrls(localUrl, externalUrl);
            
            try
            {
                var archiveServiceClient = new ArchiveServiceClient();
                CredentialHelper.SetAuthInfo(archiveServiceClient, User.GetAuthInfo());
                // Blocks on the async calls and copies the remote body unchanged; the content type
                // comes from the local formatter, not from the remote response.
                var httpResponse = CredentialHelper.SendRequestToAnotherServer(archiveServiceClient, fixedServerUrls, CancellationToken.None)
                                                     .GetAwaiter().GetResult();
                var resultBytes = httpResponse.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();

                ResponseStream.SetContentType(webSerializer.GetContentType());
                ResponseStream.SetContentLength64(resultBytes.Length);
                ResponseStream.OutputStream.Write(resultBytes, 0, resultBytes.Length);
            }
            catch (Exception x)
            {
                // Any failure, including a failed send or content read, becomes a 500 carrying the
                // exception message.
                RequestServeFailed(HttpStatusCode.InternalServerError, x.Message);
            }
        }

        private bool GetRequestArgs(out MonitoringServerSettings requestArgs)
        {
            requestArgs = new MonitoringServerSettings();

            try
            {
                // A raw URL without a query string is rejected before any parameter lookup.
                if (HttpListenerContext.RawUrl.IndexOf('?') == -1)
                {
                    RequestServeFailed(HttpStatusCode.BadRequest, "Input parameters required");
                    return false;
                }

                var targetServerUrl = HttpListenerContext.HttpParameters["targetserverurl"];
                var targetExternalServerUrl = HttpListenerContext.HttpParameters["targetexternalserverurl"];

                requestArgs.Urls = new ServerUrls(targetServerUrl, targetExternalServerUrl);

                // With a target URL the request is relayed, so camera parsing, authorization and
                // time parsing are skipped here.
                if (requestArgs.Urls.IsUrlsNullOrEmpty() == false)
                    return true;

                if (InputParameters.ContainsKey("camerasids"))
                {
                    // Split with no arguments separates ids on whitespace; an id that is not a
                    // Guid throws and ends in the BadRequest catch below.
                    List<Guid> channelsIds = InputParameters["camerasids"].Split().Select(cameraIdStr => Guid.Parse(cameraIdStr)).ToList();
                    requestArgs.ServerIds = channelsIds;
                }
                else
                {
                    RequestServeFailed(HttpStatusCode.BadRequest, "Channels Ids required");
                    return false;
                }

                // Ids the user may not view in the archive are dropped silently; the request is
                // refused with 403 only when none remain.
                requestArgs.ServerIds
                    .RemoveAll(cameraId => m_authorizator.IsGrantedArchiveForUser(User, cameraId) == false);

                if (requestArgs.ServerIds.Any() == false)
                {
                    RequestServeFailed(HttpStatusCode.Forbidden, "Access denied");
                    return false;
                }

                if (InputParameters.ContainsKey("fromtime"))
                {
                    // Invariant culture makes parsing independent of the server locale;
                    // AdjustToUniversal converts any offset to UTC, and SpecifyKind then marks the
                    // value as UTC.
                    DateTime sinceTime = DateTime.Parse(InputParameters["fromtime"],
                        CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal);
                    requestArgs.LastUpdateTime = DateTime.SpecifyKind(sinceTime, DateTimeKind.Utc);
                }
                if (InputParameters.ContainsKey("totime"))
                {
                    DateTime toTime = DateTime.Parse(InputParameters["totime"],
                        CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal);
                    requestArgs.LastSyncTime = DateTime.SpecifyKind(toTime, DateTimeKind.Utc);
                }
                // Optional parameters that are absent leave the settings defaults in place.
                if (InputParameters.ContainsKey("limit"))
                {
                    int limit = Int32.Parse(InputParameters["limit"]);
                    requestArgs.ServerLimit = limit;
                }
                if(InputParameters.ContainsKey("mergetolerancesec"))
                {
                    int mergeToleranceSec = Int32.Parse(InputParameters["mergetolerancesec"]);
                    requestArgs.Revision = mergeToleranceSec;
                }

                return true;
            }
            catch (Exception x)
            {
                // Any parse error from the blocks above is reported as a 400 with its message.
                RequestServeFailed(HttpStatusCode.BadRequest, x.Message);
            }

            return false;
        }

        private string BuildTargetServerUrl(string serverUrl)
        {
            var url = serverUrl + "/motionfragments?";
            foreach (var parameter in InputParameters)
            {
                url = url + parameter.Key + "=" + parameter.Value + "&";
            }
            return url;
        }
    }
}
