/*
 * Runs one HLS session on a background thread and answers playlist and segment requests for it.
 * The constructor builds an HlsSegmentManager and starts WorkFunc. WorkFunc creates an
 * HlsFrameProcessor, subscribes to its chunk and finish events, and pumps frames into it from a
 * live channel or the archive until Dispose sets isStopping. Chunks reach the segment manager
 * through OnChunkReady, which also opens firstPortionReady. Request threads wait on that event and
 * then call GetResource. Every path here that takes both locks takes the worker's syncRoot before
 * the segment manager's.
 */
using System;
using System.Threading;
using Gardalor;
using Gardalor.Config;
using Gardalor.IpDevices;
using Gardalor.NewArchive;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Util;
using Imaging;
using SymeZo.Hls;

namespace CameraStreamsStatistics
{
    /// <summary>
    /// Input creation parameters
    /// </summary>
    internal class HlsChannelRequest
    {
        public readonly string Name;
        public readonly bool IsArchiveMode;
        public readonly FrameData Frame; //используется в исходном виде
        public readonly VideoParameters Video;

        /// <summary>
        /// extended is stored as IsArchiveMode and settingsObjectString as Name. The frame and
        /// video holders are kept by reference.
        /// </summary>
        public HlsChannelRequest(bool extended, FrameData parametersDynamic, VideoParameters parametersStatic, string settingsObjectString)
        {
            IsArchiveMode = extended;
            Frame = parametersDynamic;
            Video = parametersStatic;
            Name = settingsObjectString;
        }
    }

    /// <summary>
    /// Создатель HLS
    /// </summary>
    internal class HlsWorker : IDisposable
    {
        /// <summary>
        /// Work attributes
        /// </summary>
        internal readonly Guid SessionId;

        /// <summary>
        /// Должен ли рабочий закдрываться?
        /// </summary>
        private volatile bool isStopping = false;

        /// <summary>
        /// HLS playlists counter
        /// </summary>
        private int requestCounter = 0;

        /// <summary>
        /// HLS resource creation fabric
        /// </summary>
        private readonly IArchiveProvider archiveProvider;

        /// <summary>
        /// Cameras cash
        /// </summary>
        private readonly RtChannelsProvider channelsProvider;

        /// <summary>
        /// Creation parameters holder
        /// </summary>
        private readonly HlsParameters parameters;

        /// <summary>
        /// Глобальный буффер данных
        /// </summary>
        private readonly HlsSegmentManager segmentManager;

        public string GetPlayListName() => parameters.PlayListName;

        /// <summary>
        /// Field initializers such as logger and firstPortionReady run before this body, so
        /// SetPrefix can already use the logger. segmentManager is created before
        /// ThreadWrapper.Run, so WorkFunc never finds it unset.
        /// </summary>
        public HlsWorker(IArchiveProvider archiveFramesReceiverFabric, RtChannelsProvider rtCamerasCashValue, HlsParameters param, Guid guid)
        {
            if (archiveFramesReceiverFabric == null) { throw new ArgumentNullException("archiveFramesReceiverFabric"); }
            if (param == null) { throw new ArgumentNullException("parameters"); }

            archiveProvider = archiveFramesReceiverFabric;
            channelsProvider = rtCamerasCashValue;
            parameters = param;
            SessionId = guid;
            logger.SetPrefix(GetSessionDescription());
            segmentManager = new HlsSegmentManager(parameters);
            ThreadWrapper.Run(WorkFunc, "HlsWorker" + SessionId.ToString("N"));
        }

        private readonly object syncRoot = new object();

        /// <summary>
        /// The same id owns both the video and the sound attachment in RunRealTime, and
        /// FullDetachFrameQueue is called with it.
        /// </summary>
        private readonly Guid queueOwnerId = Guid.NewGuid();

        /// <summary>
        /// Первые данные готовы
        /// </summary>
        private readonly ManualResetEvent firstPortionReady = new ManualResetEvent(false);

        internal enum HlsTypes
        {
            PlayList,
            TransportStream
        }

        private readonly HlsLogger logger = new HlsLogger();

        /// <summary>
        /// Ожидание не более x миллисекунд 
        /// </summary>
        public void WaitForFirstPortion(int millisecondsTimeOut)
        {
            // Returns as soon as the first chunk arrives, the source finishes or Dispose runs.
            // Only a timeout throws.
            if (!firstPortionReady.WaitOne(millisecondsTimeOut))
            {
                throw new TimeoutException("Wait first portion time out");
            }
        }

        /// <summary>
        /// PlayList rebuilds the playlist from the segment manager, and TransportStream looks up a
        /// chunk by name. An exception from either skips the counter reset below.
        /// </summary>
        public HlsResourceBase GetResource(HlsTypes type, string name)
        {
            lock (syncRoot)
            {
                HlsResourceBase resource;
                switch (type)
                {
                    case HlsTypes.PlayList:
                        resource = segmentManager.CreatePlaylist(name);
                        break;
                    case HlsTypes.TransportStream:
                        resource = segmentManager.GetSegment(name);
                        break;
                    default:
                        throw new HlsException("unsupported hls type");
                }

                //Сброс счётчика запросов
                requestCounter = 0;
                return resource;
            }
        }

        /// <summary>
        /// Counts calls since the last successful GetResource, e.g. with limit 3 the fourth call
        /// without a served resource returns true.
        /// </summary>
        public bool ExceedsRequestLimit(int limit)
        {
            lock (syncRoot)
            {
                requestCounter++;
                return requestCounter > limit;
            }
        }

        public void Dispose()
        {
            try
            {
                // Both frame loops check this flag once per pass, so the work thread ends after
                // its current wait. Setting firstPortionReady releases any WaitForFirstPortion
                // caller even though no data came.
                isStopping = true;

                //Open wait disable
                firstPortionReady.Set();

                //Сброс счётчика запросов
                requestCounter = 0;
            }
            catch (Exception e)
            {
                HlsLogger.LogException(e, "Error in Hls Worker Dispose. HlsSesionId " + SessionId.ToString("N"));
            }
        }

        private void WorkFunc(ThreadArgs i)
        {
            try
            {
                // The average frame interval is computed from the session parameters before any
                // frame is read and is handed to the processor.
                var averageFps = FrameIntervalCalculator.GetFrameInterval(ChannelRequestExtensions.ToChannelParameters(parameters));
                logger.DebugWrite("avgFps={0}", averageFps.ToString("F"));
                using (IFrameQueue w = new HlsFrameProcessor(parameters, averageFps))
                {
                    try
                    {
                        //Subscribe on workers ending and restart
                        w.ChunkReady += OnChunkReady;
                        w.Finished += OnFinished;

                        //Производим работу воркера
                        DoWork(w, parameters);
                    }
                    finally
                    {
                        // Unsubscribing in finally keeps the processor from calling back into this
                        // worker while it is being disposed.
                        w.ChunkReady -= OnChunkReady;
                        w.Finished -= OnFinished;
                    }
                }
            }
            catch (Exception ex1)
            {
                // A failure here ends the thread. firstPortionReady is not set on this path, so
                // waiters time out unless Dispose runs.
                HlsLogger.LogException(ex1, "Exception in HlsWorker WorkFunc HlsSesionId " + SessionId.ToString("N"));
            }
        }

        /// <summary>
        /// Показания HlsSession для отладки
        /// </summary>
        /// <returns></returns>
        private string GetSessionDescription()
        {
            return "HlsSessionId " + SessionId.ToString("N").ToLowerInvariant();
        }

        /// <summary>
        ///     Сегмент был создан
        /// </summary>
        /// <param name="segment"></param>
        private void OnChunkReady(HlsChunk segment)
        {
            lock (syncRoot)
            {
                // Taking the worker lock first keeps chunk arrival from interleaving with
                // GetResource building a playlist.
                segmentManager.Enqueue(segment);
                firstPortionReady.Set();
            }
        }

        /// <summary>
        /// Воркер больше не работает, не ожидать данных с него
        /// </summary>
        private void OnFinished()
        {
            lock (syncRoot)
            {
                // Once marked, later playlists carry EXT-X-ENDLIST, because CreatePlaylist passes
                // this flag as doIEnd.
                segmentManager.MarkArchiveEnded();
                firstPortionReady.Set();
            }
        }

        private void DoWork(IFrameQueue worker, HlsParameters parameters)
        {
            if (parameters.IsArchiveMode)
            {
                RunArchive(worker, parameters);
            }
            else
            {
                RunRealTime(worker, parameters);
            }
        }

        /// <summary>
        /// RealTime работа
        /// </summary>
        /// <param name="worker"></param>
        /// <param name="parameters"></param>
        private void RunRealTime(IFrameQueue worker, HlsParameters parameters)
        {
            // A null channel stops real-time work with an exception that WorkFunc logs.
            var rtChannel = channelsProvider.GetOrCreateChannel(parameters.ChannelId, parameters.User);
            if (rtChannel == null)
            {
                throw new NullReferenceException("rtChannel");
            }

            var channelStreamTarget = parameters.StreamType.ToVideoChannelStreamType();

            try
            {
                var queue = new DependentFrameQueue(40, 5000, false);
                // Video and sound of the chosen stream type are attached to one queue, and the
                // loop feeds both to the processor.
                rtChannel.AttachFrameQueue(channelStreamTarget, queueOwnerId, queue);
                rtChannel.AttachFrameQueue(parameters.StreamType.ToSoundChannelStreamType(), queueOwnerId, queue);

                while (!isStopping)
                {
                    //ждать первого свободного воркера
                    if (segmentManager.WaitForSegment(500))
                    {
                        //получить очередной кадр
                        using (var refFrame = queue.Dequeue(500))
                        {
                            // Dequeue can return null, in which case the loop goes round and
                            // checks isStopping again.
                            if (refFrame == null) continue;
                            worker.EnqueueFrame(refFrame);
                        }
                    }
                }
            }
            finally
            {
                // Detaching in finally happens even when the loop throws.
                rtChannel.FullDetachFrameQueue(queueOwnerId);
            }
        }

        /// <summary>
        /// Архивная работа
        /// </summary>
        /// <param name="worker"></param>
        /// <param name="parameters"></param>
        private void RunArchive(IFrameQueue worker, HlsParameters parameters)
        {
            using (var receiver = new ArchiveStreamClient(archiveProvider, parameters.ChannelId, parameters.User, null, false))
            {
                while (!isStopping)
                {
                    //ждать первого свободного воркера
                    if (segmentManager.WaitForSegment(500))
                    {
                        //ждать пока приходят данные
                        using (var funcResult = receiver.GetNextFrames(parameters.ArchiveIsForward, parameters.ArchiveSpeed, true, false, ArchiveFrameModes.Normal, 60000, Guid.Empty, default(SearchTypes), parameters.ArchiveStartTime, parameters.ArchiveIsForward == false || parameters.ArchiveSpeed >= 2.0, false, false))
                        {
                            if (funcResult.IsEndOfArchive == true)
                            {
                                // End of archive calls RaiseFinished and leaves the loop. WorkFunc
                                // then unsubscribes and disposes the processor.
                                worker.RaiseFinished();
                                return;
                            }
                            // A null frame without the end flag also stops archive work, but
                            // without calling RaiseFinished.
                            if (funcResult.Frame == null) { return; }
                            worker.EnqueueFrame(funcResult.Frame);
                        }
                    }
                }
            }
        }
    }
}
