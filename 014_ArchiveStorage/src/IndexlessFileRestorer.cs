/*
 * Rebuilds index files for archive files that have none. RestoreFiles orders the loader's file
 * locations by last modification time and recovers each file through IndexRecovery. A recovered
 * file is padded and its header rewritten, and its record goes into one bucket per age class from
 * the classifier. A bucket is saved as a new index through the frame queue once it passes about 1
 * MiB or 1000 entries, and all remaining buckets are saved at the end. A file that cannot be
 * recovered has its folder passed to the purge gate and is skipped.
 */
using Gardalor.NewArchive;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ArchiveStorage
{
    internal class IndexlessFileRestorer
    {
        private readonly LoaderState loaderState;
        private readonly IPurgeGate purgeGate;
        private readonly IArchiveStorage storageDrive;
        private readonly IFrameQueue indexQueue;
        private readonly Boolean logExecutionTime;
        private readonly AgeClassifier ageClassifier;

        public IndexlessFileRestorer(LoaderState state, IPurgeGate gate, IArchiveStorage storage, IFrameQueue queue,
            AgeClassifier classifier, Boolean logTime)
        {
            if (state == null) throw new ArgumentNullException("archiveLoaderResult");
            if (gate == null) throw new ArgumentNullException("folderIndexGenerator");
            if (storage == null) throw new ArgumentNullException("storageDrive");
            if (queue == null) throw new ArgumentNullException("archiveIndexGenerator");
            if (classifier == null) throw new ArgumentNullException("filesGrouppingByDeepness");

            this.loaderState = state;
            this.purgeGate = gate;
            this.storageDrive = storage;
            this.indexQueue = queue;
            this.logExecutionTime = logTime;
            this.ageClassifier = classifier;
        }

        public void RestoreFiles()
        {
            try
            {
                ISyncController timer = new ExecutionTimeLogger(ArchiveLogs.RepairLog, this.logExecutionTime);

                MemoryUtil.Collect();
                timer.Start("Start restoring files without index.");
                int restoredCount = 0;
                // Oldest files come first, so each bucket, and each index saved from it, collects
                // files in modification order.
                List<TimestampedItem<IItemLocation>> sortedFiles = this.SortFilesByModificationTime();

                List<HandleDataPair>[] buckets = new List<HandleDataPair>[this.ageClassifier.BucketCount()];

                for (int i = 0; i < buckets.Length; i++)
                {
                    buckets[i] = new List<HandleDataPair>();
                }

                foreach (TimestampedItem<IItemLocation> entry in sortedFiles)
                {
                    IItemLocation location = entry.Item;

                    if (this.TryRestoreFile(this.purgeGate, location, out IntPtr handle, out ArchiveDirectory directory))
                    {
                        restoredCount++;
                        LogProgress(restoredCount, sortedFiles);

                        // A recovered file with a null directory counts as restored but joins no
                        // bucket, so it ends up in no saved index.
                        if (directory != null)
                        {
                            int bucketIndex = this.ageClassifier.GetBucket((IFileContainer)EntryRecord.Read(handle));
                            List<HandleDataPair> bucket = buckets[bucketIndex];

                            //  Разбиваем на кучки с общим размером не больше 1 мегабайта.
                            if (this.FlushIfFull(bucket, false))
                            {
                                bucket.Clear();
                            }

                            // The bucket is tested before the new file is added, so a saved batch
                            // can pass the limits. At 1000 entries nothing is flushed and the
                            // 1001st file is added; the next file then flushes all 1001.
                            bucket.Add(new HandleDataPair(handle, directory));
                        }
                    }
                }

                // Every bucket is flushed with force set; SaveIndex ignores empty ones.
                foreach (List<HandleDataPair> bucket in buckets)
                {
                    this.FlushIfFull(bucket, true);
                }

                MemoryUtil.Collect();
                timer.Stop(string.Format(
                    "End of file recovery without index. All {0} files to recover, was recovered {1} files. Please restart server to access restored archive.",
                    sortedFiles.Count, restoredCount));
            }
            catch (Exception e)
            {
                ArchiveCommon.LogManager.LogError(e,
                    "Unforeseen error when restoring indexes, part of the data was not restored");
            }
        }

        private static void LogProgress(int restoredCount, List<TimestampedItem<IItemLocation>> sortedFiles)
        {
            // Writes a progress line at every tenth restored file: 10, 20, 30 and so on.
            if (restoredCount % 10 == 0)
            {
                ArchiveLogs
                    .RepairLog
                    .WriteLine(string.Format("Another data portion has been restored, just restored: {0}/{1}", restoredCount, sortedFiles.Count));
            }
        }

        private Boolean FlushIfFull(List<HandleDataPair> bucket, Boolean force)
        {
            // Size counts each entry record plus its directory, and 0x100000 is 1 MiB. The count
            // must exceed 1000, so exactly 1000 entries do not trigger a save on their own.
            Boolean sizeExceeded = bucket.Sum(repairedFileInfo => EntryRecord.Read(repairedFileInfo.Handle).ComputeSize() + repairedFileInfo.Data.ComputeSize()) >= 0x100000;
            Boolean countExceeded = bucket.Count > 1000;

            if (sizeExceeded || countExceeded || force)
            {
                this.SaveIndex(bucket);
                return true;
            }

            return false;
        }

        private List<TimestampedItem<IItemLocation>> SortFilesByModificationTime()
        {
            ISyncController timer = new ExecutionTimeLogger(ArchiveLogs.RepairLog, this.logExecutionTime);

            timer.Start(string.Format(
                "Start sorting files for recovery {0}", this.loaderState.fileInitializers.Count));
            List<TimestampedItem<IItemLocation>> result =
                new List<TimestampedItem<IItemLocation>>(this.loaderState.fileInitializers.Count);

            // Each modification time is read once, before sorting, not inside the comparison.
            // List.Sort is not stable, so files with equal times may come out in any order.
            foreach (IItemLocation location in this.loaderState.fileInitializers)
            {
                DateTime modified = this.storageDrive.GetLastModifiedTime(location);
                result.Add(new TimestampedItem<IItemLocation>(location, modified));
            }

            result.Sort(
                (first, second) => first.Timestamp.CompareTo(second.Timestamp));
            timer.Stop(string.Format(
                "End of sorting files for recovery {0}", this.loaderState.fileInitializers.Count));
            return result;
        }

        void SaveIndex(List<HandleDataPair> bucket)
        {
            // An empty bucket produces no index, which keeps the forced final flush harmless.
            if (bucket.Count > 0)
            {
                List<IntPtr> handles = bucket.Select(repairingFileInfo => repairingFileInfo.Handle).ToList();
                List<ArchiveDirectory> directories = bucket.Select(repairingFileInfo => repairingFileInfo.Data).ToList();

                // Handles and directories are taken from the bucket in the same order, so the n-th
                // directory stays paired with the n-th pointer. A log line is written only when
                // the queue accepts the index.
                ArchiveIndex index = new ArchiveIndex(
                    new IndexKey(Guid.NewGuid(), Guid.Empty),
                    handles.ToArray());

                if (this.indexQueue.TryAttach(index, directories.ToArray()))
                {
                    ArchiveLogs
                        .RepairLog.WriteLine(string.Format(
                            "Restored an index consisting of {0} files.In order for the recovered archive to be available, restart the server.",
                            bucket.Count));
                }
            }
        }

        private Boolean TryRestoreFile(IPurgeGate gate, IItemLocation location, out IntPtr handle,
            out ArchiveDirectory directory)
        {
            handle = IntPtr.Zero;
            directory = null;

            try
            {
                Int64 fileSize;
                Int64 capacity;
                Boolean recovered = true;

                // Закрываем файл перед тем как делать иниализацию
                using (IArchiveStream stream = this.storageDrive.GetFileState(location))
                {
                    // Capacity is read while the stream is open and reused when the file is
                    // reopened for writing.
                    capacity = stream.Capacity();

                    // The cast throws for a location that is not a FileLocation, and the catch
                    // below turns that into a false result.
                    if (!IndexRecovery.TryRecoverFile((FileLocation)location, stream, out handle, out directory, out fileSize))
                    {
                        FolderLocation folder = new FolderLocation(location.Description, location.FolderId);

                        gate.CanArchiveFile(folder);
                        recovered = false;
                    }
                }

                // The stream is already disposed at this point. The handle from the failed
                // recovery is released before the file is skipped.
                if (!recovered)
                {
                    Boolean closed;
                    //  Если восстановить данный файл не удается, то пропускаем его..
                    this.storageDrive.TryIsFileClosed(location, out closed);
                    EntryRecord.Release(handle);

                    return false;
                }

                using (IArchiveWriter writer = this.storageDrive.OpenWriteStream(location, capacity, true))
                {
                    EntryRecord record = EntryRecord.Read(handle);

                    // Дописываем файл до границы 0.5 мегабайта
                    fileSize = Alignment.AlignUp(fileSize, 0x80000);
                    // The file is extended on disk to the aligned length, and the header rewritten
                    // below records the same length, so the two agree.
                    writer.SetLength(fileSize);

                    HeaderInfo oldHeader = record.FileHeader;
                    // Only the size changes: name, category, IDs and attributes are copied from
                    // the old header, and the record keeps its initializer and status.
                    HeaderInfo newHeader = new HeaderInfo(oldHeader.Name, oldHeader.Category, fileSize, oldHeader.FileId,
                        oldHeader.FolderId, oldHeader.Attributes);

                    EntryRecord.Write(handle, record.FileInitializer, record.GetStatus(), newHeader);
                }

                return true;
            }
            catch (Exception e)
            {
                // Any failure, including during padding, is logged and reported as false, so
                // RestoreFiles skips the file and continues with the next.
                ArchiveLogs.ErrorLog.LogError(e, "Could not restore the file without an index.");
                return false;
            }
        }
    }
}
