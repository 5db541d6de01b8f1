/*
 * Downloads one time range at a time from the device receiver and writes the frames to the archive
 * writer. Receiver callbacks put frames into a bounded queue and may block while the writer is
 * overloaded or enough frames are waiting. The download thread moves one queued frame per
 * ProcessFrames call into an IFrameBuffer, which releases batches and reports when the range is
 * done. Ranges are taken from ITimeRangePool and handed back through ReturnTimeRange. The runner
 * calls PrepareSync, then ProcessFrames while ShouldContinueSync holds, then ReportDownloadStatus.
 */
using System;
using System.Linq;
using System.Threading;
using Gardalor;
using Gardalor.Archiving.ExternalSync;
using Gardalor.RealTimeFrameProviding;
using ArchiveCommon;
using CommonTools.DataQueue;

namespace ArchiveStorage {
    /// <summary>
    /// Класс выполняет закачку архива с устройства по интервалам.
    /// </summary>
    internal class ReplicationDownloader {
        private readonly Guid nameChannel;

        private readonly ITimeRangePool timeRangePool;

        private readonly ExternalFramesReceiver externalArchiveFramesReceiver;

        private readonly ArchiveInfo archiveInfo;

        private readonly ArchiveWriter archiveFrameWriter;

        /// <summary>
        /// The current interval. It is null between passes and when the pool was empty.
        /// </summary>
        private ITimeRange synInterval;

        /// <summary>
        /// PrepareSync replaces this for each interval. The receive handler compares references to
        /// notice the change and stop blocking.
        /// </summary>
        private IFrameBuffer downloadedState;

        private readonly DataQueue<RawFrameWrapper> framesQueue;

        /// <summary>
        /// Refreshed by each ProcessFrames call and by Clear. ShouldContinueSync checks it against
        /// a 120000 ms limit.
        /// </summary>
        private DateTime lastTimeDownload;

        /// <summary>
        /// Clear leaves this untouched, so every new FrameCollector resumes after the last frame
        /// written. It is seeded from the archive only while it is still null.
        /// </summary>
        private DateTime? lastTimeSyncronizedFrame;

        /// <summary>
        /// Holds one dequeued frame until it is pushed. If the writer is overloaded the frame stays
        /// here for the next call; otherwise it is cleared at the end of ProcessFrames.
        /// </summary>
        private RawFrameWrapper firstFrame;

        /// <summary>
        /// Получает значение "Время последней синхронизированного кадра.".
        /// </summary>
        /// <value>Значение "Время последней синхронизированного кадра.".</value>
        public DateTime? LastSyncedTime {
            get { return lastTimeSyncronizedFrame; }
        }

        /// <summary>
        /// Получает значение, указывающее завершена ли синхронизация интервала.
        /// </summary>
        /// <value>Значение, указывающее завершена ли синхронизация интервала.</value>
        public bool IsSyncFinished {
            get { return isSyncFinished; }
        }

        /// <summary>
        /// Set when the interval completes, when a loop error is detected, or when the source runs
        /// dry. It makes ShouldContinueSync return false.
        /// </summary>
        private bool isPause;

        /// <summary>
        /// These flags are set by receiver events and read on the download thread, hence volatile.
        /// </summary>
        private volatile bool isReceiverFramesEnd;

        private volatile bool isOverloaded;

        /// <summary>
        /// Written on the download thread and read by the receive handler to hold back incoming
        /// frames.
        /// </summary>
        private volatile bool isWriterOverloaded;

        private volatile bool isSyncFinished;

        private readonly MonitoringLog threadPoolQueueFrames;

        private readonly MonitoringLog threadPoolQueuePosition;

        string constDEBUGStr => "Channel " + nameChannel.ToString("D");

        /// <summary>
        /// Создает экземпляр <see cref="ReplicationDownloader"/>.
        /// </summary>
        /// <param name="nameChannel">Значение "Гуид канала".</param>
        /// <param name="timeRangePool">Значение "Список интервалов для синхронизации".</param>
        /// <param name="archiveInfo">Значение "Провайдер для архива с устройства".</param>
        /// <param name="archiveFrameWriter">Значение "Архив".</param>
        /// <param name="externalArchiveFramesReceiver">Значение "Приемник кадров с устройства (объект общий с потоком LIVE)".</param>
        public ReplicationDownloader(Guid nameChannel, ITimeRangePool timeRangePool, ArchiveInfo archiveInfo, ArchiveWriter archiveFrameWriter, ExternalFramesReceiver externalArchiveFramesReceiver) {
            this.nameChannel = nameChannel;
            this.timeRangePool = timeRangePool;
            this.externalArchiveFramesReceiver = externalArchiveFramesReceiver;
            this.archiveInfo = archiveInfo;
            this.archiveFrameWriter = archiveFrameWriter;

            string body = @"ReplicationDownloader";
            // In multi-query mode each channel gets its own log name.
            if (LogManager.IsMultiQueryMode()) { body = body + "_" + nameChannel.ToString("D"); }

            this.threadPoolQueueFrames = new MonitoringLog(body, 30000, false);
            this.threadPoolQueuePosition = new MonitoringLog(body, 30000, false);
            // The 6000 capacity matches the overload threshold used in the receive handler.
            this.framesQueue = new DataQueue<RawFrameWrapper>(6000, false, false);

            // Null makes the first PrepareSync read the last frame time from the archive.
            lastTimeSyncronizedFrame = null;
            // These subscriptions are made once and stay for the object's whole life.
            this.externalArchiveFramesReceiver.OnOverloaded += this.externalArchiveFramesReceiver_OnOverloaded;
            this.externalArchiveFramesReceiver.OnSyncEndArchive += this.OnSyncEndArchive;
            this.externalArchiveFramesReceiver.OnReceivedFrame += this.externalArchiveFramesReceiver_OnReceivedFrame;
        }

        /// <summary>
        /// Подготавливает очередной интервал к закачке.
        /// </summary>
        /// <returns>Результат выполнения метода.</returns>
        public bool PrepareSync() {
            // Clearing first keeps queued frames and flags from a previous pass out of the new
            // interval.
            this.Clear();
            // An empty pool returns false, so the runner skips its frame loop for this pass.
            if (!this.timeRangePool.TryTakeTimeRange(out this.synInterval)) {
                threadPoolQueueFrames.Post($"{constDEBUGStr} The list with intervals for synchronization is empty.", "", false);
                return false;
            }

            if (!this.lastTimeSyncronizedFrame.HasValue) {
                this.lastTimeSyncronizedFrame = this.archiveInfo.GetLastTimeFrame();
            }

            threadPoolQueueFrames.Post($"{constDEBUGStr} Old download.", $"Interval [{this.synInterval.Start.ToLocalTime() :yyyy-MM-ddTHH:mm:ss.fff}   --   {this.synInterval.End.ToLocalTime() :yyyy-MM-ddTHH:mm:ss.fff}]. The time of the last synchronized frame [{LogEmptyTime()}]", true);
            this.downloadedState = new FrameCollector(this.synInterval, this.lastTimeSyncronizedFrame);

            // A collector that reports Completed right away sends the interval back to the pool.
            // It is marked finished without any device request.
            if (this.downloadedState.State == DownloadedState.Completed) {
                threadPoolQueueFrames.Post($"{constDEBUGStr} The intrigued cannot be synchronized.", $"We delete the interval from the list of now. Interval [{this.synInterval.Start.ToLocalTime() :yyyy-MM-ddTHH:mm:ss.fff}   ---  {this.synInterval.End.ToLocalTime() :yyyy-MM-ddTHH:mm:ss.fff}]. Time of the last synchronized frame {LogEmptyTime()}", true);
                this.timeRangePool.ReturnTimeRange(this.synInterval);
                isSyncFinished = true;
                return false;
            }

            // The device is positioned at the collector's timestamp, which need not be the
            // interval start.
            DateTime timeToSync = this.downloadedState.Timestamp;
            threadPoolQueueFrames.Post($"{constDEBUGStr} We position the device from which it is done.", "Request the archive since the time [" + timeToSync.ToLocalTime().ToString("yyyy-MM-ddTHH:mm:ss.fff") + "]", true);
            this.externalArchiveFramesReceiver.GoToTime(timeToSync);
            this.threadPoolQueuePosition.StartWork();
            return true;
        }

        /// <summary>
        /// Записывает в журнал состояние закачки и сбрасывает его.
        /// </summary>
        public void ReportDownloadStatus() {
            // A local copy gives the log line one consistent reference.
            IFrameBuffer downloadedState1 = this.downloadedState;
            // Nothing is logged when no interval was taken, for example after PrepareSync found
            // the pool empty.
            if (this.synInterval != null) {
                threadPoolQueueFrames.Post($"{constDEBUGStr} Start the download. ", $"Interval [{this.synInterval.Start.ToLocalTime():yyyy-MM-ddTHH:mm:ss.fff}  --  {this.synInterval.End.ToLocalTime():yyyy-MM-ddTHH:mm:ss.fff}]. Длительность [{(this.synInterval.End - this.synInterval.Start).TotalSeconds:F} Seconds]. The time of the last synchronized frame [{this.LogEmptyTime()}]. The status in which sync completed ({(downloadedState1 != null ? downloadedState1.State.ToString() : "unknown")})", true);
            }
            // Resets everything except the last synchronized frame time.
            Clear();
        }

        /// <summary>
        /// Проверяет, можно ли продолжать закачку архива.
        /// </summary>
        /// <returns>Значение, указывающее можно ли продолжать закачку.</returns>
        public bool ShouldContinueSync() {
            // This becomes true once 120000 ms pass without a ProcessFrames call or Clear
            // refreshing lastTimeDownload.
            bool isChangeState = TimeHelper.IsTimeEvent(DateTime.UtcNow, lastTimeDownload, 120000, true);
            bool result = !isPause && !isChangeState;
            if (!result) {
                threadPoolQueueFrames.Post($"{constDEBUGStr} Interrupt the synchronization process.", $"{(isChangeState ? "Время истекло" : "")}", true);
            }
            return result;
        }

        /// <summary>
        /// Получить кадры с устройства и выполнить запись в архив.
        /// </summary>
        /// <param name="isPauseThis">Значение, указывающее приостановить ли выполнение закачки.</param>
        public void ProcessFrames(out bool isPauseThis) {
            // Waits up to 500 ms for a frame. A frame still held from an overloaded call is not
            // replaced.
            if (this.firstFrame == null) { this.firstFrame = framesQueue.Dequeue(500); }
            isPauseThis = false;
            // On overload the method returns before pushing, so the held frame is retried. The
            // flag also holds back the receive handler.
            if (!this.archiveFrameWriter.CheckSupportCount()) {  // проверяем что запись в архив синхронизации успевает.
                threadPoolQueueFrames.Post($"{constDEBUGStr} The synchronization archive is overloaded.", "", true);
                isPauseThis = true;
                this.isWriterOverloaded = true;
                return;
            } else {
                this.isWriterOverloaded = false;
            }

            if (this.firstFrame != null) {
                if (this.firstFrame.IsVideoFrame() && !this.firstFrame.IsDependentFrame()) {
                    // Only key video frames are logged. They are logged at info level while the
                    // collector is still waiting for its first suitable key frame.
                    bool isLogInfo = this.downloadedState.State == DownloadedState.WaitFirstSuitableIFrame;
                    threadPoolQueueFrames.Post($"{constDEBUGStr} I also received frame.", "Frame time [" + this.firstFrame.TimeStamp.ToLocalTime().ToString("yyyy-MM-ddTHH:mm:ss.fff") + "]", isLogInfo);
                }
                this.downloadedState.Push(this.firstFrame);
            }

            // A completion check is requested only when no frame arrived and the source has
            // signalled its end, so the collector can release its remaining frames.
            bool needCheckCompleted = this.firstFrame == null && this.isReceiverFramesEnd;
            if (this.downloadedState.TryDequeue(out RawFrameWrapper[] newFrames, needCheckCompleted)) {
                if (newFrames.Any()) {
                    threadPoolQueueFrames.Post($"{constDEBUGStr} Record the portion of frames to the synchronization archive.", $"Number of frames in the portion {newFrames.Length}. " + $"Temporary portion interval [{newFrames.First().TimeStamp.ToLocalTime():yyyy-MM-ddTHH:mm:ss.fff}" + $"  --   {newFrames.Last().TimeStamp.ToLocalTime():yyyy-MM-ddTHH:mm:ss.fff}]", false);
                }
                this.archiveFrameWriter.AddFrames(newFrames);
                // The last written timestamp feeds the runner's expiration token and the resume
                // point of the next interval.
                this.lastTimeSyncronizedFrame = newFrames.Last().TimeStamp;
            }
            this.lastTimeDownload = DateTime.UtcNow;

            // отработали нужный период и записали - такой интервал -- удаляем
            if (this.downloadedState.State == DownloadedState.Completed) {
                threadPoolQueueFrames.Post($"{constDEBUGStr} The interval is synchronized." +
                    "We delete the interval from the list of now.",
                    $"Interval [{this.synInterval.Start.ToLocalTime() :yyyy-MM-ddTHH:mm:ss.fff}" +
                    $"   --  {this.synInterval.End.ToLocalTime() :yyyy-MM-ddTHH:mm:ss.fff}]. Time of the last synchronized frame " +
                    $"{LogEmptyTime()}",
                    true);
                this.timeRangePool.ReturnTimeRange(this.synInterval);
                this.isPause = true;
                isSyncFinished = true;
            }

            if (this.downloadedState.State == DownloadedState.LoopErrorDetected) {
                // Example: after a loop error in a 12:00–12:10 interval, 12:00–12:05 is handed
                // back. An interval of 5 minutes or less is handed back whole.
                ITimeRange cutIn = CreateIntervalTo5mIn10m();
                threadPoolQueueFrames.Post($"{constDEBUGStr} Occurs the loop.Correct list of intervals.",
                    $"Interval [{cutIn.Start.ToLocalTime() :yyyy-MM-ddTHH:mm:ss.fff}" +
                    $"   --  {cutIn.End.ToLocalTime() :yyyy-MM-ddTHH:mm:ss.fff}]. Time of the last synchronized frame " +
                    $"{LogEmptyTime()}",
                    false);
                this.timeRangePool.ReturnTimeRange(cutIn);
                isPause = true;
            }

            // No frame this call, together with end of source or overload, means nothing more will
            // arrive, so the loop pauses.
            if ((this.firstFrame == null) && (this.isReceiverFramesEnd || this.isOverloaded)) {
                threadPoolQueueFrames.Post($"{constDEBUGStr} No frames for synchronization.",
                    $"Reason. " +
                    $"{(this.isOverloaded ? @"Ошибка приема кадров из источника." : "")}" +
                    $"{(this.isReceiverFramesEnd ? @"Достигли конца архива в источнике." : "")}",
                    false);
                isPause = true;
            }
            // The frame has been pushed, so the next call dequeues a fresh one.
            this.firstFrame = null;
        }

        /// <summary>
        /// Создать интервал который указывает на 5 минут из 10 минут интервала если нужно.
        /// </summary>
        ITimeRange CreateIntervalTo5mIn10m() {
            ITimeRange result;
            // Duration() compares the absolute length, so a reversed range is measured the same
            // way.
            if ((this.synInterval.End - this.synInterval.Start).Duration() > TimeSpan.FromMilliseconds(5 * 60000)) {
                result = new SyncInterval(
                    this.synInterval.Start,
                    this.synInterval.Start + TimeSpan.FromMilliseconds(5 * 60000));
            } else { result = this.synInterval; }
            return result;
        }

        private string LogEmptyTime() {
            // Prints "null" when no frame has been synchronized yet.
            return this.lastTimeSyncronizedFrame?.ToLocalTime().ToString("yyyy-MM-ddTHH:mm:ss.fff") ?? "null";
        }

        void externalArchiveFramesReceiver_OnReceivedFrame(RawFrameWrapper rawFrameWrapper) {
            // Example: with 5999 frames queued, 5999 + 1 reaches 6000. This frame and all later
            // ones are dropped until Clear resets the flag.
            if (this.framesQueue.Count + 1 >= 6000) {
                this.isOverloaded = true;
            }

            // Frames that arrive after the source signals its end are also dropped.
            if (this.isOverloaded || this.isReceiverFramesEnd) { return; }

            this.framesQueue.Enqueue(rawFrameWrapper);

            IFrameBuffer currentState = this.downloadedState;

            // Blocks the callback, in 10 ms sleeps, while the writer is overloaded or the queue
            // holds at least QueueSettings.CountFrames frames including a key video frame. It
            // stops waiting as soon as the buffer reference changes, through a new interval or
            // Clear.
            while (object.ReferenceEquals(currentState, this.downloadedState)) {
                if (!(isWriterOverloaded ||
                    (this.framesQueue.Count >= QueueSettings.CountFrames &&
                    this.framesQueue.PositiveConditionCount(
                        wrapper => wrapper.IsVideoFrame() && !wrapper.IsDependentFrame()) > 0))) { break; }
                Thread.Sleep(10);
            }
        }

        private void externalArchiveFramesReceiver_OnOverloaded() {
            this.isOverloaded = true;
        }

        private void OnSyncEndArchive() {
            this.isReceiverFramesEnd = true;
        }

        /// <summary>
        /// Called before each interval and after each report. It resets queue, flags and interval
        /// state, and updates lastTimeDownload so the 120000 ms limit starts over.
        /// </summary>
        private void Clear() {
            externalArchiveFramesReceiver.GetFramesReceiver();
            this.framesQueue.Clear();
            this.isReceiverFramesEnd = false;
            this.isOverloaded = false;
            this.synInterval = null;
            this.downloadedState = null;
            this.lastTimeDownload = DateTime.UtcNow;
            this.isPause = false;
            this.firstFrame = null;
            this.isWriterOverloaded = false;
            this.isSyncFinished = false;
        }
    }
}
