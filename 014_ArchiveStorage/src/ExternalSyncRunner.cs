/*
 * Runs a background thread, started in the constructor, that keeps downloading device archive
 * intervals through a ReplicationDownloader. The thread holds one session for its whole life. On
 * each pass it opens an expiring token, lets the downloader prepare an interval, and pulls frame
 * batches until the downloader or token says stop; it then logs and resets. IsEnabled idles the
 * thread without ending it. Dispose only sets a flag, which the loops check between steps.
 */
using System;
using System.Threading;
using Gardalor.Util;
using ArchiveCommon;

namespace ArchiveStorage {
    /// <summary>
    /// Класс выполняет закачку архива с устройства по интервалам.
    /// </summary>
    internal class ExternalSyncRunner : IDisposable {
        /// <summary>
        /// Получает или задает значение, указывающее разрешена ли закачка.
        /// </summary>
        public bool IsEnabled { get { return isEnabled; } set { isEnabled = value; } }

        /// <summary>
        /// Volatile because callers write it from other threads while the download thread reads it.
        /// </summary>
        private volatile bool isEnabled;

        /// <summary>
        /// Set only by Dispose. Both loops test it at each iteration, so shutdown waits for the
        /// current step to return.
        /// </summary>
        private volatile bool isEnd;

        private readonly ReplicationDownloader baseInterGetter;

        private readonly ISessionFactory sessionFactory;

        /// <summary>
        /// A value of zero or less turns off the pause after a finished interval.
        /// </summary>
        private readonly double timeIdlePauseInMs;

        private readonly double receiveFrameDelay;

        private readonly double emulateExternalArchiveDelay;

        /// <summary>
        /// Создает экземпляр <see cref="ExternalSyncRunner"/>.
        /// </summary>
        /// <param name="nameChannel">Значение "Гуид канала".</param>
        /// <param name="monitoring">Значение "Список интервалов для синхронизации".</param>
        /// <param name="archiveInfo">Значение "Провайдер для архива с устройства".</param>
        /// <param name="archiveWriter">Значение "Архив".</param>
        /// <param name="externalArchiveFramesReceiver">Значение "Приемник кадров с устройства (объект общий с потоком LIVE)".</param>
        /// <param name="externalSyncMonitorProvider">Значение "Источник сессий закачки".</param>
        /// <param name="timeIdlePauseInMs">Значение "Пауза между закачками, мс".</param>
        public ExternalSyncRunner(Guid nameChannel, ITimeRangePool monitoring, ArchiveInfo archiveInfo, ArchiveWriter archiveWriter, ExternalFramesReceiver externalArchiveFramesReceiver, ISessionFactory externalSyncMonitorProvider, double timeIdlePauseInMs = 0) {
            if (monitoring == null) { throw new ArgumentNullException(nameof(monitoring)); }
            if (archiveInfo == null) { throw new ArgumentNullException(nameof(archiveInfo)); }
            if (archiveWriter == null) { throw new ArgumentNullException(nameof(archiveWriter)); }
            if (externalArchiveFramesReceiver == null) { throw new ArgumentNullException(nameof(externalArchiveFramesReceiver)); }
            if (externalSyncMonitorProvider == null) { throw new ArgumentNullException(nameof(externalSyncMonitorProvider)); }
            this.sessionFactory = externalSyncMonitorProvider;
            this.timeIdlePauseInMs = timeIdlePauseInMs;
            this.isEnd = false;
            this.baseInterGetter = new ReplicationDownloader(nameChannel, monitoring, archiveInfo, archiveWriter, externalArchiveFramesReceiver);
            // Both delays are read once from the receiver. The receive delay goes to CreateSession
            // and the emulate delay to every Open call.
            this.receiveFrameDelay =
                externalArchiveFramesReceiver.GetSyncReceiveFrameDelay();
            this.emulateExternalArchiveDelay =
                externalArchiveFramesReceiver.GetSyncEmulateExternalArchiveDelay();
            // The thread can run before the constructor returns, so every field above must already
            // be assigned.
            ThreadWrapper.Run(new ThreadWorkFunc(this.DownloadLoop), "External Arch Sync");
        }

        public void Dispose() {
            this.isEnd = true;
        }

        /// <summary>
        /// Основная функция восстановления записи с устройства.
        /// </summary>
        /// <param name="args">Параметры потока.</param>
        private void DownloadLoop(ThreadArgs args) {
            try {
                // These hold tick counts. finishTime stays 0 until an interval finishes, and
                // checkTime limits passes to one per 250 ms through TryUpdateElapsed.
                int checkTime = 0;
                int finishTime = 0;
                using (ISession session = this.sessionFactory.CreateSession(this.receiveFrameDelay)) {
                    while (args.IsNotCanceled && !this.isEnd) {
                        try {
                            if (!this.IsEnabled) {
                                Thread.Sleep(250);
                                continue;
                            }
                            if (!TimeHelper.TryUpdateElapsed(ref checkTime, 250)) { Thread.Sleep(250); continue; }

                            // Example: with a 60000 ms pause, passes after a finished interval are
                            // skipped in 500 ms sleeps until 60 s have passed since finishTime.
                            if (this.timeIdlePauseInMs > 0 && TimeHelper.IsWithinInterval(finishTime, this.timeIdlePauseInMs)) { Thread.Sleep(500); continue; } // Если закачка не по графику, то выполнение операции закачки не выполняется

                            using (IExpirationToken sync = session.Open(500, this.emulateExternalArchiveDelay)) {
                                // A null token skips the pass, and the outer loop tries again on
                                // its next throttled iteration.
                                if (sync == null) { continue; }

                                // инициализация нового интервала закачки.
                                if (this.baseInterGetter.PrepareSync()) {
                                    while (args.IsNotCanceled && !this.isEnd && this.baseInterGetter.ShouldContinueSync()) {
                                        // The inner loop leaves when sync is disabled or the token
                                        // has expired. Each batch moves the token's expiration to
                                        // the last synced frame time.
                                        if (!this.IsEnabled || sync.IsExpired()) { break; }
                                        bool isNeedLongTimePauses;
                                        this.baseInterGetter.ProcessFrames(out isNeedLongTimePauses);
                                        sync.SetExpiration(this.baseInterGetter.LastSyncedTime);
                                        // The downloader asks for this longer sleep only when the
                                        // archive writer reports overload.
                                        if (isNeedLongTimePauses) { Thread.Sleep(500); }
                                    }
                                }
                                // прием закончился
                                if (this.baseInterGetter.IsSyncFinished) { finishTime = Environment.TickCount; }
                                // Logging and resetting after every pass means the next
                                // PrepareSync starts from empty queue and flags.
                                this.baseInterGetter.ReportDownloadStatus();
                            }
                        } catch (Exception ee) {
                            // Exceptions from a single pass are logged and the loop continues.
                            // Only failures outside it, such as session creation, end the thread.
                            LogManager.EventFileWriteAndRaise(ee, "mdkwmdwkmk");
                        }
                    }
                }
            } catch (Exception ex) {
                LogManager.EventFileWriteAndRaise(ex, "cklwkwk");
            } finally {
                // Runs on every exit path, so the last interval state is logged even after an
                // error.
                this.baseInterGetter.ReportDownloadStatus();
            }
        }
    }
}
