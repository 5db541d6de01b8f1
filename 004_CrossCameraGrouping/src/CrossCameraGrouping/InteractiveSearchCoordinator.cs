/*
 * Coordinates one interactive archive search per camera. Each search covers only that camera's
 * channels and runs on the server that the config reader resolves for it. Every search writes into
 * one shared DataQueue, and that queue's notify callback handles a single item per call. The
 * callback matches the item to its camera by the current request id, queues any link per channel,
 * asks that camera's searcher for the next page, and then drains the queued parts to
 * validDataCallback, skipping the part that matches the filter link. Once every camera has
 * reported that it is finished and every channel queue is empty, FinishSearch reports whether all
 * cameras had no archive and then releases everything. The constructor builds all state;
 * StartSearches must be called afterwards to send the first requests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Gardalor;
using Gardalor.Archiving;
using Gardalor.Archiving.InteractiveSearch;
using Gardalor.Config;
using Timing;
using CommonTools.DataQueue;

namespace CrossCameraGrouping
{
	/// <summary>
	/// Searcher for one camera whose only change is to create each channel's search process on the
	/// server that the config reader finds for that channel.
	/// </summary>
	internal class ServerSearchTask : MultiServerInteractiveSearcherStategy
	{
		private readonly IMultiServerConfigReader multiServerConfigReader;

		public ServerSearchTask(Md5Prov md5Prov, IMultiServerConfigReader multiserverConfigReader, Guid originalCameraId,
			DataQueue<DataWithReqId> outputDataQueue) :
			base(md5Prov, multiserverConfigReader, originalCameraId, outputDataQueue)
		{
			multiServerConfigReader = multiserverConfigReader;
		}

		protected override CrossCameraProcessBase CreateSearch(InteractiveSearchParams prms, Guid channel)
		{
			SecServer secServer = multiServerConfigReader.FindServer(channel);
			return new CrossCameraSearchProcess(prms, secServer);
		}
	}

    /// <summary>
    /// All dictionaries are keyed by camera id, except queuesForCheckInterCameraBlind, which is
    /// keyed by channel id. They are filled once in initResources and are never rebuilt.
    /// </summary>
    public class InteractiveSearchCoordinator
    {
        private bool noArchive;
        //используется из разных потоков
        private volatile bool disposedValue;

        private Dictionary<Guid, List<Guid>> channelIdsByCamerasIds;

        // поиск заканчивается когда все камеры ничего не найдут
        private Dictionary<Guid, MultiServerInteractiveSearcherStategy> searchers;

        private Dictionary<Guid, Guid> currentReqIdsByCameraIds;
        private Dictionary<Guid, bool> searchIsFinished;
        private Dictionary<Guid, bool> noArchiveByCameraId;

        private Dictionary<Guid, Queue<FramePartWithReqId>> queuesForCheckInterCameraBlind;
        private DataQueue<DataWithReqId> outputDataQueue;

        private readonly InteractiveSearchParams inputSearchParams;
        private readonly Md5Prov md5Prov;
        private readonly IMultiServerConfigReader multiServerConfigReader;
        private Action<FramePartWithReqId> validDataCallback;
        private SearchCompletedHandler searchIsFinishedCallBack;

        private readonly FramePartLink partLinkForFilter;

        public InteractiveSearchCoordinator(InteractiveSearchParams prms, Md5Prov md5Prov,
            IMultiServerConfigReader multiServerConfigReader, Action<FramePartWithReqId> validDataCallback,
            SearchCompletedHandler searchIsFinishedCallBack,
            FramePartLink partLinkForFilter,
            Dictionary<Guid, List<Guid>> channelIdsToSearchByCamerasIds)
        {
            // Only the config reader is checked; null callbacks are tolerated because they are
            // invoked with the null-conditional operator.
            if (multiServerConfigReader == null)
            {
                throw new ArgumentNullException(nameof(multiServerConfigReader));
            }

            inputSearchParams = prms;
            this.md5Prov = md5Prov;
            this.multiServerConfigReader = multiServerConfigReader;
            this.validDataCallback = validDataCallback;
            this.searchIsFinishedCallBack = searchIsFinishedCallBack;
            this.partLinkForFilter = partLinkForFilter;
            initResources(channelIdsToSearchByCamerasIds);
        }

        /// <summary>
        /// Sends one request per camera. A camera whose channels have no parameters is marked
        /// finished straight away and gets no request.
        /// </summary>
        public void StartSearches()
        {
            // в каждый из поисков посылаем запрос
            foreach (KeyValuePair<Guid, MultiServerInteractiveSearcherStategy> pair in searchers)
            {
                Guid channelId = pair.Key;
                var ps = copySearchParamsForChannelId(channelId, inputSearchParams);
                if (ps.ChannelParams.Count == 0) //если пусто, то поиск по этой камере закончен
                {
                    searchIsFinished[channelId] = true;
                    // All cameras count as finished here only when every camera so far had no
                    // parameters. The cameras not yet visited still hold false, and the ones that
                    // were started are reset to false. In practice this fires only when no camera
                    // has anything to search.
                    if (isSearchByAllCamerasFinished())
                    {
                        FinishSearch();
                        return;
                    }

                    continue;
                }

                // A new request id is issued per start. The callback identifies the source camera
                // by matching against these ids, so items carrying any other id are ignored.
                currentReqIdsByCameraIds[channelId] = Guid.NewGuid();
                searchIsFinished[channelId] = false;
                var mss = pair.Value;
                mss.StartInteractiveSearch(currentReqIdsByCameraIds[channelId], ps, 10);
                // стартуем поиск
                mss.RequestNext(currentReqIdsByCameraIds[channelId]);
            }
        }

        /// <summary>
        /// Once ReleaseResources has set disposedValue, repeated calls do nothing, so the
        /// completion callback is invoked at most once.
        /// </summary>
        public void FinishSearch()
        {
            if (disposedValue)
            {
                return;
            }

            bool noArchiveByAllCameras = isNoArchiveByAllCameras();
            searchIsFinishedCallBack?.Invoke(noArchiveByAllCameras);
            ReleaseResources();
        }

        /// <summary>
        /// Создание новой inputSearchParams в которую попадают только те параметры что относятся к камере с id = cameraId
        /// </summary>
        private InteractiveSearchParams copySearchParamsForChannelId(Guid cameraId,
            InteractiveSearchParams inputSearchParams)
        {
            // The keys of the searchers come from this same dictionary, so this lookup finds every
            // camera that StartSearches passes in.
            List<Guid> channelIds = channelIdsByCamerasIds[cameraId];
            // The copy keeps every other search setting but gets its own ChannelParams list. The
            // channel parameter objects added to it are the same instances as in the input. For
            // example, if camera A maps to {c1, c2} and the input holds c1 and c3, the copy holds
            // only c1.
            var ps = new InteractiveSearchParams(inputSearchParams)
            {
                ChannelParams = new List<InteractiveSearchChannelParams>()
            };

            // Из всех параметров поиска отбираем только параметры относящиеся к этой камере
            for (int i = 0; i < inputSearchParams.ChannelParams.Count; i++)
            {
                var channelParams = inputSearchParams.ChannelParams[i];
                if (channelIds.Contains(channelParams.Channel))
                {
                    ps.ChannelParams.Add(channelParams);
                }
            }

            return ps;
        }

        private bool isSearchByAllCamerasFinished()
        {
            // All() on an empty dictionary is true, so with no cameras the search counts as
            // finished.
            return searchIsFinished.Values.All(b => b);
        }

        private bool isNoArchiveByAllCameras()
        {
            return noArchiveByCameraId.Values.All(b => b);
        }

        private void initResources(Dictionary<Guid, List<Guid>> channelIdsByCamerasIds)
        {
            noArchive = false;
            disposedValue = false;
            this.channelIdsByCamerasIds = channelIdsByCamerasIds;
            searchers = new Dictionary<Guid, MultiServerInteractiveSearcherStategy>();
            currentReqIdsByCameraIds = new Dictionary<Guid, Guid>();
            searchIsFinished = new Dictionary<Guid, bool>();
            noArchiveByCameraId = new Dictionary<Guid, bool>();
            queuesForCheckInterCameraBlind = new Dictionary<Guid, Queue<FramePartWithReqId>>();
            // The capacity and flags passed here belong to DataQueue and are not interpreted in
            // this class.
            outputDataQueue = new DataQueue<DataWithReqId>(2048, false, false);
            // The SynchronizationContext current on the constructing thread is handed to the queue
            // together with the handler that pulls the results.
            outputDataQueue.SetNotifyData(SynchronizationContext.Current, searchIsFinishedCustomCallBack, false);

            // По каждому каналу создается своя очередь
            foreach (KeyValuePair<Guid, List<Guid>> pair in channelIdsByCamerasIds)
            {
                foreach (Guid channelId in pair.Value)
                {
                    // Dictionary.Add throws if one channel is listed under two cameras, so the
                    // channel sets of different cameras must not overlap.
                    queuesForCheckInterCameraBlind.Add(channelId, new Queue<FramePartWithReqId>());
                }
            }

            // создание поиска по всем камерам
            foreach (KeyValuePair<Guid, List<Guid>> pair in channelIdsByCamerasIds)
            {
                Guid originalCameraId = pair.Key;
                ServerSearchTask mss = new ServerSearchTask(md5Prov, multiServerConfigReader,
                    originalCameraId, outputDataQueue);
                searchers.Add(originalCameraId, mss);
                // Guid.Empty remains the camera's request id until StartSearches assigns a real
                // one.
                currentReqIdsByCameraIds.Add(originalCameraId, Guid.Empty);
                searchIsFinished.Add(originalCameraId, false);
                noArchiveByCameraId.Add(originalCameraId, false);
            }
        }

        /// <summary>
        /// Handles exactly one queued item per notification, then drains whatever parts are ready
        /// across the channels.
        /// </summary>
        private void searchIsFinishedCustomCallBack(object _)
        {
            try
            {
                if (outputDataQueue.Count == 0 || noArchive)
                {
                    return;
                }

                //отдаем следующее извлекаемое из очереди значение
                DataWithReqId obj = outputDataQueue.Dequeue();
                FramePartWithReqId data = null;
                Guid cameraId = Guid.Empty;
                // If no camera's current id matches, data stays null and the item is dropped. This
                // covers results from requests that have been replaced.
                foreach (KeyValuePair<Guid, Guid> pair in currentReqIdsByCameraIds) //определяем источник ReqId
                {
                    if (pair.Value == obj.reqId)
                    {
                        cameraId = pair.Key;
                        data = obj as FramePartWithReqId;
                    }
                }

                if (data == null)
                {
                    return;
                }

                if (data.Link != null)
                {
                    //если data.Link не пустой 
                    Guid channel = data.SearchStatus.Channel;
                    // The indexer throws for a channel that has no queue; the catch below turns
                    // that into the end of the search.
                    queuesForCheckInterCameraBlind[channel].Enqueue(data);
                }

                if (data.SearchStatus.SearchFinished)
                {
                    // A camera is marked finished only when one of its items carries
                    // SearchFinished. An item without a link can still carry this status, and its
                    // status is still applied here.
                    searchIsFinished[cameraId] = true;
                    if (data.SearchStatus.NoArchive)
                    {
                        noArchiveByCameraId[cameraId] = true;
                    }
                }

                if (searchers != null)
                {
                    //запрашиваем следующие данные
                    searchers[cameraId].RequestNext(obj.reqId);
                }

                checkDataFromCamerasOnIntercamerBlind();
            }
            catch (Exception exc)
            {
                // The search is finished before the exception is logged, so the completion
                // callback fires even on failure.
                FinishSearch();
                InteractiveSearchLogging.GetLogger()?.LogException(exc, "");
            }
        }

        /// <summary>
        /// Takes from the first non-empty queue in dictionary enumeration order. Parts therefore
        /// leave in channel order rather than time order, and the method returns null when every
        /// queue is empty.
        /// </summary>
        private FramePartWithReqId popEarlyReceivedDataFromCamera()
        {
            FramePartWithReqId data = null;
            foreach (var queueWithData in queuesForCheckInterCameraBlind)
            {
                if (queueWithData.Value.Count > 0)
                {
                    data = queueWithData.Value.Dequeue();
                    break;
                }
            }

            return data;
        }

        private void checkDataFromCamerasOnIntercamerBlind()
        {
            // A null searchers means ReleaseResources has already run, so the FinishSearch call
            // here returns without doing anything.
            if (searchers == null)
            {
                FinishSearch();
                return;
            }

            while (true)
            {
                // Finish is checked before each pop, once every channel queue has been drained.
                if (isSearchByAllCamerasFinished() &&
                    queuesForCheckInterCameraBlind.Values.All(q => q.Count == 0))
                {
                    FinishSearch();
                    return;
                }

                // берем следующий полученный кадр
                FramePartWithReqId data = popEarlyReceivedDataFromCamera();
                if (data == null)
                {
                    if (isSearchByAllCamerasFinished())
                    {
                        FinishSearch();
                    }

                    return;
                }

                // Skips the part whose link id equals the filter link's id.
                if (partLinkForFilter != null && data.Link.id.Equals(partLinkForFilter.id))
                {
                    continue;
                }

                validDataCallback?.Invoke(data);
            }
        }

        public void ReleaseResources()
        {
            // Setting searchers to null is how the callback and the drain loop detect that the
            // search has been released.
            if (searchers != null)
            {
                foreach (var pair in searchers)
                {
                    pair.Value?.Dispose();
                }

                searchers = null;
            }

            // Any results still in the shared queue are discarded without being delivered.
            while (outputDataQueue.Count != 0)
            {
                //Освобождаем память.
                _ = outputDataQueue.Dequeue() as FramePartWithReqId;
            }

            validDataCallback = null;
            searchIsFinishedCallBack = null;
            // disposedValue is set last, after both callbacks have been cleared, and from then on
            // FinishSearch does nothing.
            disposedValue = true;
        }
    }
}
