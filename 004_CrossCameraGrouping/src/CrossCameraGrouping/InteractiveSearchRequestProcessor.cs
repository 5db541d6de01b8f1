/*
 * Streams interactive search results to a client. InteractiveSearchRequestProcessor builds an
 * InteractiveSearchFrameProducer for each request. On each send step it takes one item from the
 * producer and puts found frame-part links, then the final status, into the queue the base class
 * streams from. The producer's EnqueueNext searches the archive in batches sized by an adaptive
 * backoff, can filter them by index pattern, and enqueues links, periodic progress items and a
 * finished item. InteractiveSearchLogging holds a shared logger and settings; both stay null until
 * Initialize runs, and the producer's logging call tolerates a null logger.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor;
using Gardalor.Archiving;
using Gardalor.Archiving.InteractiveSearch;
using Gardalor.ClientServer;
using Gardalor.NewArchive;
using AppServices;
using ArchiveAccess;
using Timing;
using CommonTools.DataQueue;
using ILogger = PluginContracts.PluginNamedLog;
using IConfiguration = PluginContracts.PluginSettingsStore;

namespace CrossCameraGrouping
{
    /// <summary>
    /// Process-wide holder for the plugin logger and settings. A later Initialize call replaces the
    /// values cached by an earlier one.
    /// </summary>
    public static class InteractiveSearchLogging
    {
        private static ILogger _logger;

        private static IConfiguration _configuration;

        public static ILogger GetLogger()
        {
            return _logger;
        }

        public static IConfiguration GetConfiguration()
        {
            return _configuration;
        }

        /// <summary>
        /// Creates a logger under the name "InteractiveSearch" and caches the registrar's
        /// configuration.
        /// </summary>
        public static void Initialize(PluginContracts.IPluginRegistrar context)
        {
            _logger = context.GetLoggerFactory().CreateLogger("InteractiveSearch");
            _configuration = context.GetConfiguration();
        }
    }

    /// <summary>
    /// Serves one InteractiveSearchRequest as a stream of objects: frame-part links, followed by a
    /// single search status once the search finishes.
    /// </summary>
    [RequestProcessorRegInfo(NeedAuth = true, NeedConfig = true, NeedLicense = true, NeedSameVersion = false)]
    internal class InteractiveSearchRequestProcessor : StreamedRequestProcessor<InteractiveSearchRequest, object>
    {
        public override string ToString()
        {
            return "InteractiveSearchRequestProcessor";
        }

        public InteractiveSearchRequestProcessor(ISystemFabric systemFabric, IAnalyseSystemFabric analyseSystemFabric)
        {
            if (analyseSystemFabric == null)
            {
                throw new ArgumentNullException("analyseSystemFabric");
            }
            _systemFabric = systemFabric;
            _analyseSystemFabric = analyseSystemFabric;

            // The base class reads from queueReader, so it is pointed at the same queue that
            // _PrepareDataForSending fills.
            _resultQueue = new DataQueue<object>(512, false, false);
            queueReader = _resultQueue;

            MaxSentObjects = 5;
        }

        protected override void _Initialize(InteractiveSearchRequest request)
        {
            // Per-request state is reset and a new producer is built from the current archive
            // helper. _isSearchStarted keeps _WorkDone false until the finished status has been
            // queued.
            _currentRequest = request;
            _sentObjectsCount = 0;
            _frameProducer = new InteractiveSearchFrameProducer(_analyseSystemFabric, ArchiveHelper.CurrentArchiveHelper, request.SearchParams, request.ArchiveType);
            _isSearchStarted = true;
        }

        /// <summary>
        /// Moves what the producer found to the stream: each found part, then the final status.
        /// </summary>
        protected override void _PrepareDataForSending(InteractiveSearchRequest request)
        {
            // Asks the producer for its next item, passing 100. Nothing happens if no item comes
            // back or if _Release has already dropped the producer.
            var item = _frameProducer?.GetNext(100);
            if (item == null)
                return;
            // An item carries either a link or a status. Links are forwarded and counted. Progress
            // statuses, whose SearchFinished is false, are dropped. The finished status is
            // forwarded and ends the work.
            if (item.Link != null)
            {
                _resultQueue.Enqueue(item.Link);
                _sentObjectsCount++;
            }
            else if (item.SearchStatus.SearchFinished)
            {
                _resultQueue.Enqueue(item.SearchStatus);
                _isSearchStarted = false;
            }
        }

        protected override bool _WorkDone => !_isSearchStarted;

        /// <summary>
        /// Sets Terminated on the producer, which EnqueueNext checks after each batch. When it sees
        /// the flag, it queues a finished item and stops.
        /// </summary>
        protected override void _Release()
        {
            _resultQueue = null;
            if (_frameProducer != null)
            {
                _frameProducer.Terminated = true;
                _frameProducer = null;
            }
        }

        protected override Exception _ValidateRequestSafe(InteractiveSearchRequest request)
        {
            // Validation is delegated to the system fabric, together with the caller's ClientData.
            return _systemFabric.ValidateRequest(request, ClientData);
        }

        private readonly ISystemFabric _systemFabric;
        private readonly IAnalyseSystemFabric _analyseSystemFabric;
        private DataQueue<object> _resultQueue;
        private InteractiveSearchFrameProducer _frameProducer;
        private InteractiveSearchRequest _currentRequest;
        private bool _isSearchStarted;
        private int _sentObjectsCount;
    }

    /// <summary>
    /// Runs one search and feeds FrameQueueItem objects into the inherited dataQueue: links,
    /// progress items (link null, not finished) and finished items (link null, finished).
    /// </summary>
    public class InteractiveSearchFrameProducer : BufferHelper<FrameQueueItem>
    {
        private readonly IAnalyseSystemFabric _analyseSystemFabric;
        private readonly IArchive _archive;
        private readonly List<Guid> _channels;
        private readonly InteractiveSearchParams _searchParams;
        private readonly ArchiveTypes _archiveType;
        private DateTime _lastProgressTime;
        private int _requestedObjectsCount;
        private int _foundObjectsCount;
        private DateTime _currentTime;
        private readonly MoDbPostgreSqlStorage _storage;

        /// <summary>
        /// Requires a non-null fabric, archive and params. It copies each channel id, starts the
        /// reported time at fromTime, and opens a PostgreSQL-backed storage over the archive.
        /// </summary>
        public InteractiveSearchFrameProducer(IAnalyseSystemFabric analyseSystemFabric, IArchive archive,
            InteractiveSearchParams searchParams, ArchiveTypes archiveType) : base(Guid.Empty, 10, 8192)
        {
            if (analyseSystemFabric == null)
            {
                throw new ArgumentNullException("analyseSystemFabric");
            }
            if (archive == null)
            {
                throw new ArgumentNullException("archive");
            }
            if (searchParams == null)
            {
                throw new ArgumentNullException("searchParams");
            }
            _analyseSystemFabric = analyseSystemFabric;
            _archive = archive;
            _channels = new List<Guid>(searchParams.ChannelParams.Count);
            foreach (InteractiveSearchChannelParams channelParams in searchParams.ChannelParams)
            {
                _channels.Add(channelParams.Channel);
            }
            _searchParams = searchParams;
            _archiveType = archiveType;
            _lastProgressTime = DateTime.MinValue;
            _currentTime = searchParams.fromTime;

            // The default database settings are used when the archive config cannot be read or
            // when its user name is empty.
            string configPath = ServerPaths.GetArchiveConfigPath();
            ArchiveConfig config = ArchiveConfig.Deserialize(configPath, configPath);
            ArchiveConfig.ArchivePostgreSqlConfig postgreSqlDbConfig;
            if (config == null || config.PostgreSqlConfig.User == string.Empty)
            {
                postgreSqlDbConfig = ArchiveConfig.GetDefaultPostgreSqlConfig();
            }
            else
            {
                postgreSqlDbConfig = config.PostgreSqlConfig;
            }
            var connection = DatabaseConnection.CreateModbConnection(postgreSqlDbConfig.Ip, postgreSqlDbConfig.Port, postgreSqlDbConfig.User, postgreSqlDbConfig.Password);

            _storage = new MoDbPostgreSqlStorage(connection, _archive);
        }

        /// <summary>
        /// Runs the whole search in one call and always returns -1. Every exit path first queues a
        /// finished item so the processor can end, including the limit being reached, termination,
        /// a null result and an exception.
        /// </summary>
        protected override int EnqueueNext()
        {
            try
            {
                List<FramePartLink> frameParts = null;
                // The caller's objectsNum is saved as the overall limit first, because the loop
                // overwrites searchParams.objectsNum with each batch size.
                _requestedObjectsCount = _searchParams.objectsNum;
                _foundObjectsCount = 0;
                AdaptiveBackoff backoff = new AdaptiveBackoff(_searchParams);
                bool stableTimeMatch = false;
                // Search indexes are prepared once, before the loop, and only when indexator
                // params are present. The same check later turns on pattern filtering in
                // EnqueueFrameParts.
                if (LinkMatchingHelpers.HasIndexatorParams(_searchParams))
                {
                    LinkMatchingHelpers.PrepareSearchIndexes(_searchParams.IndexatorParams, _analyseSystemFabric.GetClassificationFactory());
                }
                // stableTimeMatch comes from backoff.IsBatchSizeChanged(foundCount), and the loop
                // stops once that call returns true.
                while (!stableTimeMatch)
                {
                    _searchParams.objectsNum = backoff.GetBatchSize();
                    int foundCount = 0;
                    // Any other FramePartType leaves frameParts unchanged. On the first pass it is
                    // still null, so the search ends immediately with a finished item.
                    switch (_searchParams.FramePartType)
                    {
                        case FramePartType.Image:
                            foundCount = SearchImageFrameParts(_channels, _searchParams, out frameParts);
                            break;
                        case FramePartType.SecondaryData:
                            foundCount = _archive.SearchSecondaryData(_channels, _searchParams, _archiveType, ref frameParts);
                            break;
                    }
                    if (frameParts == null)
                    {
                        dataQueue.Enqueue(new FrameQueueItem(null, _currentTime, true));
                        return -1;
                    }
                    stableTimeMatch = backoff.IsBatchSizeChanged(foundCount);
                    // EnqueueFrameParts may replace frameParts with the filtered list. The
                    // emptiness check below therefore sees what survived filtering, not the raw
                    // batch.
                    if (EnqueueFrameParts(ref frameParts))
                    {
                        return -1;
                    }
                    // If nothing is left after filtering, the backoff escalates; any remaining
                    // link resets it.
                    if (frameParts.Count == 0)
                    {
                        backoff.Escalate();
                    }
                    else
                    {
                        backoff.Reset();
                    }
                    if (Terminated)
                    {
                        dataQueue.Enqueue(new FrameQueueItem(null, _currentTime, true));
                        return -1;
                    }
                    // A progress item is sent only once ProgressInterval has passed since the last
                    // one. EnqueueFrameParts also refreshes _lastProgressTime for each forwarded
                    // link, which postpones the next progress item.
                    if (DateTime.Now > _lastProgressTime + ProgressInterval)
                    {
                        dataQueue.Enqueue(new FrameQueueItem(null, _currentTime, false));
                        _lastProgressTime = DateTime.Now;
                    }
                }
                dataQueue.Enqueue(new FrameQueueItem(null, _currentTime, true));
                return -1;
            }
            catch (Exception ex)
            {
                dataQueue.Enqueue(new FrameQueueItem(null, _currentTime, true));
                InteractiveSearchLogging.GetLogger()?.LogError(ex, "");
                return -1;
            }
        }

        /// <summary>
        /// Without tracker params, the storage search result is returned directly. With them,
        /// tracked parts from the archive are matched against storage results, and the number of
        /// matched links is returned.
        /// </summary>
        private int SearchImageFrameParts(List<Guid> channels, InteractiveSearchParams searchParams, out List<FramePartLink> frameParts)
        {
            if (searchParams.TrackerSearchParams == null)
            {
                return _storage.SearchFrameParts(channels, searchParams, out frameParts);
            }
            List<FramePartLink> trackedParts;
            _archive.SearchTrackFrameParts(channels, searchParams, _archiveType, out trackedParts);
            frameParts = SearchTrackedFrameParts(channels, searchParams, trackedParts);
            return frameParts.Count;
        }

        /// <summary>
        /// Pages through storage results starting at fromTime. Each page moves the first channel's
        /// FromTime and the overall fromTime forward to that page's newest timestamp. Paging stops
        /// when that time reaches the newest tracked timestamp, when a page is empty, or when
        /// objectsNum links have been collected. Example: newest tracked time 10:05; a page ending
        /// at 10:02 starts the next page at 10:02; a page ending at 10:06 stops the loop. At least
        /// one channel params entry is required.
        /// </summary>
        private List<FramePartLink> SearchTrackedFrameParts(List<Guid> channels, InteractiveSearchParams searchParams, List<FramePartLink> trackedParts)
        {
            InteractiveSearchChannelParams firstChannelParams = searchParams.ChannelParams[0];
            DateTime realFromTime = searchParams.fromTime;
            System.Collections.Generic.List<FramePartLink> result = new System.Collections.Generic.List<FramePartLink>(trackedParts.Count);
            // With no tracked parts nothing can match, so storage is not queried.
            if (trackedParts.Count == 0)
            {
                return result;
            }
            var maxTrackedTime = trackedParts.Max(link => link.timestmp);
            DateTime tmpTime = DateTime.MinValue;
            while (maxTrackedTime > tmpTime && result.Count < searchParams.objectsNum)
            {
                _storage.SearchFrameParts(channels, searchParams, out var foundParts);
                if (foundParts.Count == 0)
                {
                    break;
                }
                tmpTime = foundParts.Max(link => link.timestmp);
                // A new params object is put in place instead of editing the existing one, so
                // firstChannelParams stays unchanged and can be restored after paging.
                searchParams.ChannelParams[0] = new InteractiveSearchChannelParams
                {
                    Channel = firstChannelParams.Channel,
                    FromTime = tmpTime,
                    StartObject = firstChannelParams.StartObject,
                    ToTime = firstChannelParams.ToTime
                };
                searchParams.fromTime = tmpTime;
                result.AddRange(LinkMatchingHelpers.FindLinkedFrameParts(foundParts, trackedParts));
            }
            // The shared searchParams was changed during paging and is put back here, so the
            // caller sees its original time window.
            searchParams.ChannelParams[0] = firstChannelParams;
            searchParams.fromTime = realFromTime;
            return result;
        }

        /// <summary>
        /// Returns true once the overall requested count is reached, after queueing the finished
        /// item; false means the caller should keep searching. Example: limit 3 with 2 already
        /// found, and a batch filtered down to 2 links: the first link brings the count to 3, the
        /// finished item follows, and the second link is never sent.
        /// </summary>
        private bool EnqueueFrameParts(ref List<FramePartLink> frameParts)
        {
            foreach (FramePartLink framePart in frameParts)
            {
                LinkMatchingHelpers.SetChannelStart(framePart, _searchParams.ChannelParams);
            }
            if (frameParts.Count > 0)
            {
                // _currentTime is taken from the raw batch before filtering, so reported progress
                // moves on even when the filter drops every link. The last element is treated as
                // the newest.
                _currentTime = frameParts[frameParts.Count - 1].timestmp;
            }
            if (LinkMatchingHelpers.HasIndexatorParams(_searchParams))
            {
                frameParts = LinkMatchingHelpers.FilterByPatternMatch(frameParts, _searchParams.IndexatorParams);
            }
            for (int index = 0; index < frameParts.Count; index++)
            {
                FramePartLink framePart = frameParts[index];
                _foundObjectsCount++;
                dataQueue.Enqueue(new FrameQueueItem(framePart, _currentTime, false));
                if (_foundObjectsCount >= _requestedObjectsCount)
                {
                    dataQueue.Enqueue(new FrameQueueItem(null, _currentTime, true));
                    return true;
                }
                _lastProgressTime = DateTime.Now;
            }
            return false;
        }

        /// <summary>
        /// 300 milliseconds between progress items.
        /// </summary>
        private static readonly TimeSpan ProgressInterval = new TimeSpan(0, 0, 0, 0, 300);
    }
}
