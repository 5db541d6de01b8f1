/*
 * A background thread started by the constructor repeatedly picks the queue whose head chunk is
 * earliest, writes up to Sequence() chunks from it to every thinning layer that accepts them, and
 * removes each processed chunk from its queue. Order within a file rests on a synchronizer taken
 * per file key: numbered chunks must follow the last written index, and a failed append makes a
 * new file and tries the write once more. Stopping is cooperative: a flag is set, the loop ends
 * when no queue has data or after 2000 further chunk attempts, and a wait handle releases the
 * caller. Failures are raised through Failed and successful writes through ChunkWritten.
 */
using System;
using System.Linq;
using System.Threading;
using Gardalor.NewArchive;
using Gardalor.Util;

namespace ArchiveStorage
{
    /// <summary>
    ///     Запись кусков данных из очередей с камер в хранилища.
    /// </summary>
    internal class ChunkWriter : IArchiveDescriptor
    {
        private event Action Failed;

        private event Action<Guid, MediaTypes, int> ChunkWritten;

        /// <summary>
        /// Set on the caller's thread and read by the writer thread, hence volatile.
        /// </summary>
        private volatile bool exitRequest;
        private readonly object locker = new object();
        private readonly ArchiveFile context;


        /// <summary>
        ///     Счётчик итераций записи после запроса на остановку.
        /// </summary>
        private int exitIterations;


        /// <summary>
        ///     true - поток записи завершён.
        /// </summary>
        private bool finished;


        /// <summary>
        /// Bytes written since the last statistics log line; it is reset to zero each time it is
        /// logged.
        /// </summary>
        private long writtenBytes;
        private readonly ManualResetEvent stoppedEvent = new ManualResetEvent(false);

        /// <summary>
        ///     Событие для освобождения клиента, когда очередь в 0.
        /// </summary>
        private readonly ManualResetEvent idleEvent = new ManualResetEvent(false);

        /// <summary>
        /// Tick mark passed by reference to TimeHelper.IsElapsed so that the statistics line is
        /// logged about every ten seconds.
        /// </summary>
        private int lastStatTicks;

        /// <summary>
        ///     Конструктор.
        /// </summary>
        /// <param name="chunkWriterContext">Контекст записи чанков.</param>
        public ChunkWriter(ArchiveFile chunkWriterContext)
        {
            if (chunkWriterContext == null)
            {
                throw new ArgumentNullException(nameof(chunkWriterContext));
            }

            // The fields and event handlers are set before the thread starts, because DoWork may
            // run at once and raise either event.
            context = chunkWriterContext;

            Failed += chunkWriterContext.Callbacks().OnCompleted;
            ChunkWritten += chunkWriterContext.Callbacks().OnMediaWritten;

            ThreadWrapper.Run(DoWork, "ChunksWriter driveId = " + context.FileId());
        }

        #region Внешние вызовы.

        /// <summary>
        ///     Дать количество данных, еще необработанных чанком.
        /// </summary>
        public int GetPriority()
        {
            lock (locker)
            {
                // Adds up the counts of every media type's queue, so 3 video and 5 audio chunks
                // give 8. The sum is taken under the same lock as queue selection in ReadOneChunk.
                var sum = 0;
                foreach (var mediaType in context.GetItems())
                {
                    var queue = context.Chunks().GetSchedule(mediaType);
                    sum = sum + queue.queue.Count;
                }

                return sum;
            }
        }

        public bool SupportsLevel(int timeout)
        {
            // Requests a stop and waits up to timeout milliseconds for the writer thread to set
            // stoppedEvent. A false result means the thread was still writing when the wait ended.
            exitRequest = true;
            return stoppedEvent.WaitOne(timeout);
        }

        public bool IsCompatibleWith(int timeout)
        {
            // The event is reset first, so only an idle pass after this call releases the waiter.
            // The writer sets the event each time it finds no queue with data.
            idleEvent.Reset();
            return idleEvent.WaitOne(timeout);
        }

        /// <summary>
        ///     Получить идентификатор драйва.
        /// </summary>
        public Guid ArchiveId()
        {
            return context.FileId();
        }

        /// <summary>
        ///     Завершён ли поток записи.
        /// </summary>
        public bool IsEnabled()
        {
            lock (locker)
            {
                return finished;
            }
        }

        #endregion

        #region Основная логика.

        /// <summary>
        ///     Событие.
        /// </summary>
        private void OnFailed()
        {
            Failed?.Invoke();
        }

        /// <summary>
        ///     Событие.
        /// </summary>
        private void OnChunkWritten(Guid cameraId, MediaTypes mediaType, int dataSize)
        {
            ChunkWritten?.Invoke(cameraId, mediaType, dataSize);
        }

        /// <summary>
        ///     Основная логика записи.
        /// </summary>
        private void DoWork(ThreadArgs args)
        {
            bool done;
            do
            {
                try
                {
                    var StopwatchInfo = new SlowOperationLogger(1500);
                    StopwatchInfo.Start("");

                    // ReadOneChunk returns true only once the stop condition is met. Any exception
                    // is reported, logged and followed by a one-second pause before the loop goes
                    // on, so one bad write does not end the thread.
                    done = ReadOneChunk();

                    StopwatchInfo.Stop("ChunksWriter.DoWork");
                }
                catch (Exception exception)
                {
                    done = false;
                    OnFailed();
                    ArchiveLogs.ErrorLog.LogError(exception, "Error writing frames on disk");

                    ThreadUtils.SleepSmart(1000);
                }
            } while (args.IsNotCanceled && !done);

            lock (locker)
            {
                // Set under the same lock that IsEnabled reads, after the loop ends by a stop
                // request or by cancellation.
                finished = true;
            }
        }

        private bool ReadOneChunk()
        {
            var StopwatchInfo = new SlowOperationLogger(1500);
            StopwatchInfo.Start("");

            KeyedQueue queue;
            lock (locker)
            {
                // Folds all media queues into the one whose head chunk is earliest; null means
                // every queue is empty.
                queue = null;
                foreach (var mediaType in context.GetItems())
                {
                    var currentQueue = context.Chunks().GetSchedule(mediaType);
                    queue = ChunkQueues.SelectEarlierQueue(queue, currentQueue);
                }
            }

            StopwatchInfo.Stop("ChunksWriter.GetQueue");

            // After a stop request the thread quits once nothing is queued, or once more than 2000
            // chunk attempts have been counted since the request, even if data remains.
            if (exitRequest && (queue == null || exitIterations > 2000))
            {
                stoppedEvent.Set();
                return true;
            }

            if (queue == null)
            {
                idleEvent.Set();
                Thread.Sleep(100);
                return false;
            }

            StopwatchInfo.Start("");
            WriteChunksFromQueue(queue);
            StopwatchInfo.Stop("ChunksWriter.WriteChunksFromQueue");

            return false;
        }

        private void WriteChunksFromQueue(KeyedQueue queue)
        {
            // The permission is taken before writing and released in finally even if the loop
            // throws. It is released with the id the loop last returned, or with the file id if
            // the loop threw.
            context.Tracks().AddPermission(context.FileId(), queue.key);
            var cameraId = context.FileId();

            try
            {
                cameraId = WriteChunksFromQueueChunkLoop(queue);
            }
            catch (Exception exception)
            {
                OnFailed();
                ArchiveLogs.ErrorLog.LogError(exception, "Error writing camera frames to archive.");
            }
            finally
            {
                context.Tracks().RemovePermission(cameraId, queue.key);
            }
        }

        /// <summary>
        ///     Записать чанки из очереди.
        /// </summary>
        private Guid WriteChunksFromQueueChunkLoop(KeyedQueue queue)
        {
            var cameraId = context.FileId();

            // At most Sequence() chunks are taken from one queue per call, after which the writer
            // selects the earliest queue again. The loop also stops at an empty queue or at the
            // first status other than Success.
            for (var i = 0; i < context.Sequence(); ++i)
            {

                var StopwatchInfo = new SlowOperationLogger(1500);
                StopwatchInfo.Start("");


                if (exitRequest)
                {
                    exitIterations++;
                }

                // The chunk is only peeked here. CompleteChunk dequeues it after the write
                // whatever the status, so a chunk that failed is not retried.
                if (!queue.queue.TryPeek(out ArchiveCommon.ChunkReader data))
                {
                    break;
                }

                var result = WriteChunk(data);
                cameraId = result.DriveId;

                CompleteChunk(queue, result.Status);

                StopwatchInfo.Stop("ChunksWriter.WriteOneChunk");

                if (result.Status != WriteStatus.Success)
                {
                    break;
                }
            }


            return cameraId;
        }

        private WriteOutcome WriteChunk(ArchiveCommon.ChunkReader current)
        {
            var fileHolders = ChunkQueues.GetFramesForDrive(
                context.Identity(),
                current,
                context.Settings());

            // Layers are sorted by descending layer, so the highest layer is written first; a chunk
            // that no layer passes the thinning filter for is reported as not written.
            if (!fileHolders.Any())
            {
                return new WriteOutcome(WriteStatus.WriteUnknownException, context.FileId());
            }

            var first = fileHolders.First();

            // The highest layer is written with the full chunk. Its result decides the returned
            // status, and a failure there skips the lower layers.
            var lastFile = GetLastFile(current, first);
            if (lastFile.Status != WriteStatus.Success)
            {
                return new WriteOutcome(lastFile.Status, context.FileId());
            }

            // Диск в котором записали последний файл.
            var lastWriteDriveId = lastFile.Info.Initializer.DriveId;
            foreach (var fileHolder in fileHolders.Skip(1))
            {
                // Lower layers get an entry built from the first write's header instead of the
                // payload, and it is disposed after each write. Their statuses do not change the
                // returned status.
                using (var oldCurrent = ChunkQueues.CreateQueueEntry(lastFile, current))
                {
                    var fileData = GetLastFile(oldCurrent, fileHolder);
                    if (fileData.Status == WriteStatus.Success)
                    {
                        lastWriteDriveId = lastFile.Info.Initializer.DriveId;
                    }
                }
            }

            return new WriteOutcome(lastFile.Status, lastWriteDriveId);
        }

        /// <summary>
        ///     Получить последний файл.
        /// </summary>
        private WriteResult GetLastFile(
            ArchiveCommon.ChunkReader current,
            ThinningRule fileHolder)
        {
            // The file key combines the chunk key with the layer, so each layer has its own file
            // and synchronizer.
            var fileKey = new ArchiveKey(current.Key, fileHolder.Layer);

            var result = GetLastFileInternal(current, fileKey);
            // On WriteUnknownException or NoChunkNumber, a new archive file is mapped for this key
            // at the chunk's time and the write is tried once more. The second result is returned
            // as it is.
            if (ChunkQueues.IsFailure(result))
            {
                DoDeleteFile(new TimedLink(fileKey, current.Info.Time));
                result = GetLastFileInternal(current, fileKey);
            }

            return result;
        }

        /// <summary>
        ///     Записать в последний файл, что нужно.
        /// </summary>
        private WriteResult GetLastFileInternal(
            ArchiveCommon.ChunkReader current,
            ArchiveKey fileKey)
        {
            try
            {
                var currentMetaData = current.Info;

                var StopwatchInfo = new SlowOperationLogger(1500);
                StopwatchInfo.Start("");

                // There is one synchronizer per file key. Holding its lock serialises appends, the
                // chunk counters and the file writer for that file.
                var writeSynchronizer =
                    context.Streams().GetSynchronizer(fileKey);

                StopwatchInfo.Stop("SyncHolder.GetSynchronizer");

                // Тут лочим файл.
                StopwatchInfo.Start("");

                lock (writeSynchronizer.LockObject)
                {
                    StopwatchInfo.Stop("Lock on writeSynchronizer.ObjLocker");

                    // A marked synchronizer refuses the write, and the caller treats the refusal
                    // as a failure.
                    if (writeSynchronizer.IsMarked)
                    {
                        return new WriteResult(WriteStatus.WriteUnknownException);
                    }

                    // Это индекс куска (не нумерация. Он лучше), а не его номер.
                    // Он может быть равен 0. Это значить, что номер текущего чанка не известен.
                    if (currentMetaData.EntryCount == 0)
                    {
                        // Unnumbered chunks advance the pending-write counter, which becomes the
                        // ChannelIndex of the entry built below.
                        writeSynchronizer.PendingWrites++;
                    }

                    // Numbered chunks must follow the last written index: with LastFrameIndex 7,
                    // an EntryCount of 8 proceeds while 9 returns LostChunk.
                    if (currentMetaData.EntryCount > 0
                        &&
                        writeSynchronizer.LastFrameIndex + 1 != currentMetaData.EntryCount)
                    {
                        // Пропущен номер чанка.
                        // Они записываться не должны.
                        return new WriteResult(WriteStatus.LostChunk);
                    }

                    // Получить последний файл.
                    // Вычислить смещение.
                    // Записать.
                    var chunkKey = new ChunkSource(current)
                    {
                        ChannelIndex = writeSynchronizer.PendingWrites
                    };

                    StopwatchInfo.Start("");
                    var fileHolderData = context.Metadata().GetItem(fileKey);
                    StopwatchInfo.Stop("Lock FilesCache.TryGetLastFile");

                    // Appending needs a cached last file whose record status is 0 and an open
                    // writer. Otherwise control falls through to WriteUnknownException, so a new
                    // file is made.
                    if (fileHolderData != null
                        &&
                        EntryRecord.Read(fileHolderData.Address).GetStatus() == 0
                        &&
                        writeSynchronizer.FileWriter != null)
                    {
                        var ok = false;
                        WriteOutcome2 result = default;

                        try
                        {
                            StopwatchInfo.Start("");
                            result = writeSynchronizer.FileWriter.OpenEntry(chunkKey);
                            StopwatchInfo.Stop("writerSynchronizer.FileWriter.WriteChunk");
                        }
                        catch (Exception exception)
                        {
                            // Заплатка, если файл в кэше кто-то поменял.
                            // Также, если диск отсоединили.
                            ok = true;
                            ArchiveLogs.ErrorLog.LogWarning(exception,
                                "Could not add a frame in the previous file.");
                        }

                        // Here ok is true only when OpenEntry threw. A zero status from a call
                        // that did not throw counts as written, and this chunk's index is recorded
                        // as the last one.
                        if (!ok && result.Status == 0)
                        {
                            // Пришедшие чанки записаны последовательно.
                            writeSynchronizer.LastFrameIndex = currentMetaData.EntryCount;

                            return new WriteResult(WriteStatus.Success, result.Info);
                        }

                        // After an exception, numbered chunks are given up as LostChunk, while
                        // unnumbered ones return NoChunkNumber, which makes GetLastFile create a
                        // new file and retry.
                        if (ok)
                        {
                            if (currentMetaData.EntryCount > 0)
                            {
                                // Пропущен номер чанка.
                                // Они записываться не должны.
                                return new WriteResult(WriteStatus.LostChunk);
                            }

                            return new WriteResult(WriteStatus.NoChunkNumber);
                        }

                        // An abnormal time offset drops the cached last file and closes its
                        // writer, so the next attempt starts a new file.
                        if (result.Status == WritingStatuses.AbnormalTimeOffset)
                        {
                            context.Metadata().RemoveLastFile(fileKey);
                            if (writeSynchronizer.FileWriter != null)
                            {
                                // Возможно уже записано.
                                writeSynchronizer.FileWriter.Dispose();
                                writeSynchronizer.FileWriter = null;
                            }

                            if (currentMetaData.EntryCount > 0)
                            {
                                // Пропущен номер чанка.
                                // Они записываться не должны.
                                return new WriteResult(WriteStatus.LostChunk);
                            }
                        }
                    }
                }
                // Если c номером чанка все хорошо (нет потерянных),
                // надо перезагрузить файл.
                return new WriteResult(WriteStatus.WriteUnknownException);
            }
            catch (Exception exception)
            {
                ArchiveLogs.ErrorLog.LogWarning(exception, "Could not burn the frame.");
            }

            // В досрочном разрыве возвращаем WriteUnknownException.
            return new WriteResult(WriteStatus.WriteUnknownException);
        }

        /// <summary>
        ///     Убрать обработанный чанк из очереди и учесть записанный объём.
        /// </summary>
        private void CompleteChunk(KeyedQueue queue, WriteStatus writeData)
        {
            // Byte counting, the ChunkWritten event and owner assignment happen only for Success,
            // but every dequeued chunk is removed from the stamp and disposed.
            queue.queue.TryDequeue(out var result);
            if (result != null)
            {
                if (writeData == WriteStatus.Success)
                {
                    writtenBytes += result.Data.GetLength();
                    if (ArchiveCommon.TimeHelper.IsElapsed(ref lastStatTicks,
                        10 * 1000))
                    {
                        // Logs the byte count and its value in mebibytes, so 5242880 bytes is
                        // shown as 5, then restarts the count.
                        ArchiveLogs.WorkLog.LogInfo("wrstat " + writtenBytes + " " +
                                                    (writtenBytes / 1024d / 1024d));
                        writtenBytes = 0;
                    }

                    OnChunkWritten(
                        result.Key.Id,
                        result.Key.MediaType,
                        result.Data.GetLength());

                    context.Items()
                        .SetOwner(ArchiveId(), result);
                }

                context.Stamp().RemoveChunk(result);
            }

            result?.Dispose();
        }

        /// <summary>
        ///     Создать новый файл архива.
        /// </summary>
        private void DoDeleteFile(TimedLink fileMetaData)
        {
            // A null result from MapItem means no new file could be created, and this is reported
            // through Failed and logged.
            if (context.Segments().MapItem(fileMetaData) == null)
            {
                OnFailed();
                ArchiveLogs.ErrorLog.LogErrorMessage(
                    "Could not create an archive file.");
            }
        }

        #endregion
    }
}
