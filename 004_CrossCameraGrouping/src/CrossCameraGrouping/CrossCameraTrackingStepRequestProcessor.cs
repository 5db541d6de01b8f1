/*
 * Runs one streamed cross-camera tracking step. _Initialize splits the request into one
 * single-channel search per channel, trims each channel's patterns, and builds a frame producer
 * and a grouping buffer for the first entry. Each _PrepareDataForSending call does one unit of
 * work. It first checks, once, whether any requested channel has archive in range. It then moves
 * one frame from the producer into the buffer until the buffer reports its search finished, and
 * after that drains grouped results into _dataForSend, which is exposed as queueReader and must be
 * empty before _WorkDone turns true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor;
using Gardalor.Analysis.CrossCameraTracking;
using Gardalor.Archiving;
using Gardalor.Archiving.InteractiveSearch;
using Gardalor.ClientServer;
using Timing;
using CommonTools.DataQueue;

namespace CrossCameraGrouping
{
    [RequestProcessorRegInfo(
    NeedAuth = true,
    NeedConfig = true,
    NeedLicense = true,
    NeedSameVersion = false)]
    internal partial class CrossCameraTrackingStepRequestProcessor : StreamedRequestProcessor<CrossCameraTrackingProcessStepRequest, object>
    {
        /// <summary>
        /// Producer of archive frames for the current channel's search; replaced each time
        /// CreateMotionProcess runs.
        /// </summary>
        private InteractiveSearchFrameProducer cameraHistoryProcessor;
        /// <summary>
        /// Collects frames from cameraHistoryProcessor and later hands back grouped results; its
        /// SearchFinished switches _PrepareDataForSending from filling to draining.
        /// </summary>
        private TrackedObjectGroupBuffer subProcessorMotion;
        private DataQueue<object> _dataForSend = new DataQueue<object>(512);
        /// <summary>
        /// Set after the first archive check, so the check runs once per request; it stays false if
        /// the check throws, so the next call retries it.
        /// </summary>
        private bool _dataProcessorProgressIsSent = false;
        private readonly IAnalyseSystemFabric _analyseSystemFabric;
        private ISystemFabric _analysisCommon;
        /// <summary>
        /// Set when the no-archive status is queued; together with an empty queue it ends the work
        /// in _WorkDone.
        /// </summary>
        private bool _seatchFinishEventSended = false;

        /// <summary>
        /// One single-channel search per request channel, in request order; built in _Initialize
        /// and read at index processedChannelsCount - 1.
        /// </summary>
        private List<InteractiveSearchParams> searchParams;
        private int channelsCount; //Кол-во каналов для обработки
        private int processedChannelsCount;  //Кол-во обработанных каналов
        /// <summary>
        /// Counts results passed on by NormalProcessing.
        /// </summary>
        private int receivedResultsCount;


        public CrossCameraTrackingStepRequestProcessor(ISystemFabric analysisCommon, IAnalyseSystemFabric analyseSystemFabric)
        {
            if (analyseSystemFabric == null)
            {
                throw new ArgumentNullException("analyseSystemFabric");
            }
            _analyseSystemFabric = analyseSystemFabric;
            _analysisCommon = analysisCommon;

            // Whatever is enqueued on _dataForSend is what queueReader hands out.
            queueReader = _dataForSend;

            MaxSentObjects = 5;

            _dataProcessorProgressIsSent = false;
        }
        public override string ToString()
        {
            return "CrossCameraTrackingStepRequestProcessor";
        }
        protected override void _Initialize(CrossCameraTrackingProcessStepRequest request)
        {
            var motionSearchParams = request.SearchParams;
            channelsCount = motionSearchParams.ChannelParams.Count;
            processedChannelsCount = 0;
            // В зависимости от режима обработки каждого канала можем суммировать критерии поиска из разных камер
            Dictionary<Guid, List<IndexatorPattern>> baseSearchPatterns = new Dictionary<Guid, List<IndexatorPattern>>();
            // Groups all request patterns by ChannelId; a null pattern list leaves every channel
            // without a group of its own.
            if (motionSearchParams.IndexatorParams.ObjectPatterns != null)
            {
                foreach (var indexatorPattern in motionSearchParams.IndexatorParams.ObjectPatterns)
                {
                    if (baseSearchPatterns.ContainsKey(indexatorPattern.ChannelId))
                    {
                        baseSearchPatterns[indexatorPattern.ChannelId].Add(indexatorPattern);
                    }
                    else
                    {
                        baseSearchPatterns.Add(indexatorPattern.ChannelId, new List<IndexatorPattern>() { indexatorPattern });
                    }
                }
            }
            Dictionary<Guid, List<IndexatorPattern>> limitedSearchPatterns = new Dictionary<Guid, List<IndexatorPattern>>();
            // Если по одному каналу выбрано больше 3-х критериев
            foreach (KeyValuePair<Guid, List<IndexatorPattern>> keyValue in baseSearchPatterns)
            {
                var searchingPatterns = keyValue.Value;
                // Channels with more than three patterns are cut down to those at the indexes
                // ClusterIndexes writes into exclude, and the full list is kept if it writes none.
                // For example, five patterns for camera A with exclude {0, 3} leave A with
                // patterns 0 and 3.
                if (searchingPatterns.Count > 3)
                {
                    // Заполнить лучшими критериями
                    List<int> exclude = new List<int>();
                    SearchIndexSelector.ClusterIndexes(searchingPatterns.Select(z => z.GetDeserializedIndex()).ToList(), 2, exclude, 1);
                    if (exclude.Count > 0)
                    {
                        var list = exclude.Select(i => searchingPatterns.ElementAtOrDefault(i)).ToList();
                        limitedSearchPatterns.Add(keyValue.Key, list);
                        continue;
                    }
                }
                limitedSearchPatterns.Add(keyValue.Key, searchingPatterns);
            }

            searchParams = new List<InteractiveSearchParams>(channelsCount);
            foreach (InteractiveSearchChannelParams param in motionSearchParams.ChannelParams)
            {
                // Each copy keeps the request's other settings but carries exactly one channel and
                // matches with SearchAll.
                InteractiveSearchParams searchParam = new InteractiveSearchParams(motionSearchParams);
                searchParam.ChannelParams.Clear();
                searchParam.ChannelParams.Add(param);
                searchParam.IndexatorParams.SearchCondition = SearchPatternCondition.SearchAll;
                searchParam.IndexatorParams.ObjectPatterns.Clear();

                // A channel with no patterns of its own searches with every channel's limited
                // patterns; camera C without patterns would use A's two plus B's two.
                if (limitedSearchPatterns.ContainsKey(param.Channel))
                    searchParam.IndexatorParams.ObjectPatterns.AddRange(limitedSearchPatterns[param.Channel]);
                else
                    searchParam.IndexatorParams.ObjectPatterns.AddRange(limitedSearchPatterns.Values.SelectMany(p => p));

                searchParams.Add(searchParam);
            }
            // Starts with the first entry; an empty ChannelParams list leaves searchParams empty,
            // and the indexing in CreateMotionProcess then throws.
            CreateMotionProcess(request);
        }

        protected override void _PrepareDataForSending(CrossCameraTrackingProcessStepRequest request)
        {
            try
            {
                // The archive check runs once. If there is no camera archive, or no channel
                // overlaps its requested time range, the no-archive status is queued and nothing
                // else is done.
                if (!_dataProcessorProgressIsSent)
                {
                    bool needArchive = CheckIfArchiveExists();
                    _dataProcessorProgressIsSent = true;

                    if (!needArchive)
                    {
                        SendSearchFinishedEvent();
                        return; // чисто нет видеоархива по каждому каналу, попуск обработки
                    }
                }

                // Filling phase: each call moves at most one frame, waiting up to 5000 in GetNext,
                // and queues a keep-alive whether or not a frame arrived.
                if (!subProcessorMotion.SearchFinished)
                {
                    var frameResult = cameraHistoryProcessor.GetNext(5000);
                    if (frameResult != null)
                        subProcessorMotion.AddTrackedObject(frameResult);
                    _dataForSend.Enqueue(new KeepAliveEvent());
                    return;
                }

                // Draining phase: a null result (nothing within the wait) yields a keep-alive. A
                // result flagged SearchFinished goes to SearchFinishedProcessing, and any other
                // result goes to NormalProcessing.
                var motionSearchResult = subProcessorMotion.GetNext(5000);
                if (motionSearchResult == null)
                {
                    _dataForSend.Enqueue(new KeepAliveEvent());
                    return;
                }

                var searchResult = motionSearchResult.searchResults;
                if (searchResult.SearchFinished)
                {
                    SearchFinishedProcessing(motionSearchResult, request);
                }
                else
                {
                    NormalProcessing(motionSearchResult);
                }
            }
            catch (Exception e)
            {
                // Errors are logged at debug level and swallowed, so the call returns normally and
                // the next call resumes in the same phase.
                InteractiveSearchLogging.GetLogger()?.Debug(e, "Error processing data for inter-chamber tracking.");
            }
        }

        private void SendSearchFinishedEvent()
        {
            ArchiveFramePartResultStatus status = ArchiveFramePartResultStatus.Empty;
            // Marks the status as having no archive and sets the finish flag, after which
            // _WorkDone becomes true once the queue empties.
            status.NoArchive = true;
            _dataForSend.Enqueue(status);
            _seatchFinishEventSended = true;
        }

        bool CheckIfArchiveExists()
        {
            ArchiveServerInfo archiveServerInfo;
            // Returns true if at least one channel of any search has archive info whose frame
            // range overlaps its request window; channels missing from the archive info are
            // skipped.
            if (!ArchiveHelper.CurrentArchiveHelper.GetArchiveInfo(true, ArchiveChannelType.Camera, out archiveServerInfo))
            {
                return false; // Видеоархива нет совсем
            }

            bool needArchive = false;
            foreach (var searchParam in searchParams)
            {
                if (searchParam == null || searchParam.ChannelParams == null || searchParam.ChannelParams.Count == 0)
                {
                    continue;
                }

                foreach (var channel in searchParam.ChannelParams)
                {
                    var channelArchiveInfo = archiveServerInfo.ChannelsInfo.Find(x => x.ChannelId == channel.Channel);
                    if (channelArchiveInfo == null)
                    {
                        continue;
                    }

                    var fromTime = channel.FromTime;
                    var toTime = channel.ToTime;
                    if (ArchiveInRange(channelArchiveInfo, fromTime, toTime))
                    {
                        needArchive = true;
                    }
                }
            }

            return needArchive;
        }

        bool ArchiveInRange(ArchiveChannelInfo channel, DateTime fromTime, DateTime toTime)
        {
            // Overlap test with inclusive ends. Archive 10:00–12:00 and request 12:00–13:00
            // overlap, while a request starting 12:01 does not. A missing first or last frame time
            // counts as no archive.
            if (!channel.FirstFrameTime.HasValue || !channel.LastFrameTime.HasValue)
            {
                return false;
            }

            if (fromTime > channel.LastFrameTime.Value || toTime < channel.FirstFrameTime.Value)
            {
                return false;
            }

            return true;
        }

        protected override bool _WorkDone
        {
            get
            {
                return _seatchFinishEventSended && !_dataForSend.HasData;
            }
        }

        /// <summary>
        /// Being virtual, it can be overridden. Here it pairs a new producer for the given search
        /// with a fresh, empty buffer.
        /// </summary>
        protected virtual void CreateProcessor(InteractiveSearchParams processParams, CrossCameraTrackingProcessStepRequest request)
        {
            cameraHistoryProcessor = new InteractiveSearchFrameProducer(_analyseSystemFabric, ArchiveHelper.CurrentArchiveHelper, processParams, request.ArchiveType);
            subProcessorMotion = new TrackedObjectGroupBuffer();
        }

        void NormalProcessing(FrameQueueItem motionSearchResult)
        {
            // Each ordinary result becomes two queue items, the search results first and then
            // their events.
            _dataForSend.Enqueue(motionSearchResult.searchResults);
            _dataForSend.Enqueue(motionSearchResult.events);
            receivedResultsCount++;
        }

        void CreateMotionProcess(CrossCameraTrackingProcessStepRequest request)
        {
            // Increments before indexing, so the first call reads searchParams[0]. CloseResources
            // runs before CreateProcessor, so the previous producer and buffer are stopped before
            // being replaced.
            processedChannelsCount++;
            var searchParam = searchParams[processedChannelsCount - 1];
            CloseResources();
            CreateProcessor(searchParam, request);
        }

        protected override void _Release()
        {
            // Expects _Initialize to have run, since searchParams is null before it.
            _dataForSend = null;

            CloseResources();
            searchParams.Clear();
        }
        void CloseResources()
        {
            // The producer is only flagged Terminated and dropped, while the buffer is also
            // disposed; the null checks make repeated calls do nothing.
            if (cameraHistoryProcessor != null)
            {
                cameraHistoryProcessor.Terminated = true;
                cameraHistoryProcessor = null;
            }

            if (subProcessorMotion != null)
            {
                subProcessorMotion.Terminated = true;
                subProcessorMotion.Dispose();
                subProcessorMotion = null;
            }
        }
        protected override Exception _ValidateRequestSafe(CrossCameraTrackingProcessStepRequest request)
        {
            // Validation is delegated to the common fabric together with the client's data, and
            // its returned exception is the result.
            return _analysisCommon.ValidateMotionRequest(request, ClientData);
        }
    }
}
