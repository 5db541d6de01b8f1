/*
 * Collects files waiting to enter archive indexes and files waiting to leave them, then
 * periodically builds and merges indexes kept in a shared index holder. Enqueue and Dequeue record
 * requests with a UTC timestamp under SyncRoot. ProcessArchiveIndexes turns old enough pending
 * files into one new index per age bucket through the abstract TryAttach, strips removed files
 * from existing indexes, and lets each router channel merge indexes into a larger one. Indexes
 * that are emptied or merged away wait in a timed list before they leave the holder. Frame
 * listeners are called once per file whenever a new index is created from pending files.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CommonTools;
using MacroscopSdk;

namespace ArchiveStorage
{
    /// <summary>
    /// Derived classes supply the capacity check and the attach step; ProcessArchiveIndexes is
    /// protected and nothing here calls it, so a derived class drives the merge cycle.
    /// </summary>
    internal abstract class IndexManagerBase : IFrameQueue
    {
        #region interface IFrameQueue

        public void AddFrameListener(Action<ArchivePointer, ArchiveDirectory> listener)
        {
            // Delegate.Combine builds a new multicast delegate, so adding the same listener twice
            // makes it run twice per event.
            _eventOnBigIndexLoaded = (Action<ArchivePointer, ArchiveDirectory>)Delegate.Combine(_eventOnBigIndexLoaded, listener);
        }

        public void RemoveFrameListener(Action<ArchivePointer, ArchiveDirectory> listener)
        {
            // Delegate.Remove drops the last matching occurrence; removing a listener that was
            // never added leaves the field unchanged.
            _eventOnBigIndexLoaded = (Action<ArchivePointer, ArchiveDirectory>)Delegate.Remove(_eventOnBigIndexLoaded, listener);
        }

        #endregion

        #region public functions

        public abstract bool HasCapacityFor(int paramInitiator);
        /// <summary>
        /// The directories array runs parallel to the index's file pointers, one entry per pointer;
        /// true means the derived class accepted the index.
        /// </summary>
        public abstract bool TryAttach(ArchiveIndex index, ArchiveDirectory[] directories);

        /// <summary>
        /// Maps a location to the key of an index that contains it; on both false paths indexInitId
        /// stays at its default value.
        /// </summary>
        public bool TryLookup(IItemLocation messageInitializerId, out IndexKey indexInitId)
        {
            lock (SyncRoot)
            {
                var timer = new SlowOperationLogger(1500);
                timer.Start("");
                indexInitId = default(IndexKey);

                IndexAssociation archiveIndexIdSet;
                if (ArchiveHolder.Associations.TryRetrieve(messageInitializerId, out archiveIndexIdSet) == false)
                {
                    timer.Stop("TryGetIndexInitializer return false 1");
                    return false;
                }

                if (archiveIndexIdSet.GetCount() < 1)
                {
                    timer.Stop("TryGetIndexInitializer return false 2");
                    return false;
                }
                
                // Only the first GUID of the association set is used, even when the location
                // belongs to several indexes.
                indexInitId = ArchiveHolder.FindIndexByGuid(archiveIndexIdSet.GetFirstGuid()).Key;

                timer.Stop("TryGetIndexInitializer return true");

                return true;
            }
        }

        /// <summary>
        /// Запустить слияние индексов
        /// </summary>
        public void ResetCache()
        {
            // Returns at once when IsStorageAvailable reports true; Enqueue and Dequeue use the
            // same early return.
            if (StorageDrive.IsStorageAvailable()) return;

            // The first locked step copies every index into a private set, so the routing step
            // walks a snapshot rather than the holder's live collection; duplicates collapse
            // according to ArchiveIndex equality.
            var indexIdsNotMerged = new HashSet<ArchiveIndex>();
            lock (SyncRoot)
            {
                var timer = new SlowOperationLogger(1500);
                timer.Start("");
                foreach (var indexId in ArchiveHolder.Indexes)
                {
                    indexIdsNotMerged.Add(indexId);
                }
                timer.Stop("StartMergeIndex step 1");
            }

            lock (SyncRoot)
            {
                var timer = new SlowOperationLogger(1500);
                timer.Start("");
                foreach (var archiveIndexId in indexIdsNotMerged)
                {
                    // Every known index is handed to the router, whose channels
                    // ProcessArchiveIndexes later reads through GetChannels and MergeToBigIndex.
                    _bigIndexStrategy.Route(archiveIndexId);
                }

                timer.Stop("StartMergeIndex step 2");
            }
        }

        /// <summary>
        /// Добавляем в работу индекс
        /// </summary>
        /// <param name="fileLink"></param>
        public void Enqueue(ArchivePointer fileLink)
        {
            // The request is stamped with the current UTC time; GetOldFilesAddedToIndex only takes
            // it once it is older than FilesDelayedDeletingMs, unless the cycle is forced.
            if (StorageDrive.IsStorageAvailable()) return;

            lock (SyncRoot)
            {
                var timer = new SlowOperationLogger(1500);
                timer.Start("");

                //добавляем в индекс
                _dataForMerge.ReadRequests.Add(new TimestampedItem<ArchivePointer>(fileLink, DateTime.UtcNow));

                timer.Stop("AddFileToIndex");
            }
        }

        /// <summary>
        /// Удаляем из индекса.
        /// </summary>
        /// <param name="fileLink"></param>
        public void Dequeue(ArchivePointer fileLink)
        {
            // If the file is still pending in ReadRequests, it is dropped from there and its entry
            // released, so it never reaches an index; otherwise it is queued in CompletedReads for
            // DeleteOldIndexesForDeletedFiles to strip it from existing indexes.
            if (StorageDrive.IsStorageAvailable()) return;

            //ставим в очередь на удаление
            var timer1 = new SlowOperationLogger(1500);
            timer1.Start("");
            lock (SyncRoot)
            {
                // This first Stop measures only the time spent waiting for the lock.
                timer1.Stop("Lock on DelFileFromIndex");
                timer1.Start("");
                // Find is a linear scan matching by Address, and only the first match is removed.
                var file = _dataForMerge.ReadRequests.Find(fwt => fwt.Item.Address.Equals(fileLink.Address));
                timer1.Stop($"_waitingAddingFiles.Find size = {_dataForMerge.ReadRequests.Count}");
                if (file != null)
                {
                    timer1.Start("");
                    _dataForMerge.ReadRequests.Remove(file);
                    timer1.Stop("_waitingAddingFiles.Remove");

                    timer1.Start("");
                    EntryRecord.Release(fileLink.Address);
                    timer1.Stop("File.DestroyFile");
                }
                else
                {
                    timer1.Start("");
                    _dataForMerge.CompletedReads.Add(new TimestampedItem<ArchivePointer>(fileLink, DateTime.UtcNow));
                    timer1.Stop($"_waitingDeletingFiles.Add");
                }
            }
        }

        /// <summary>
        /// Runs after a new index was attached. Listeners get each file with the directory at the
        /// same position, outside the lock, so groupSignatures needs at least as many entries as
        /// fileWithTimes. The new index is then routed, and each file leaves the pending list and
        /// has its location associated with the new index.
        /// </summary>
        public void ReorderFrames(List<TimestampedItem<ArchivePointer>> fileWithTimes, List<ArchiveDirectory> groupSignatures, ArchiveIndex newIndexId)
        {
            for (var i = 0; i < fileWithTimes.Count; i++)
            {
                var fileLink = fileWithTimes[i].Item;
                RaiseEventOnBigIndexLoaded(fileLink, groupSignatures[i]);
            }

            //сливаем их
            lock (SyncRoot)
            {
                var execTimer = new SlowOperationLogger(1500);
                execTimer.Start("");
                _bigIndexStrategy.Route(newIndexId);
                foreach (var fileWithTime in fileWithTimes)
                {
                    // Removal relies on equality of the timestamped item; the items come from
                    // ReadRequests through GetOldFilesAddedToIndex.
                    _dataForMerge.ReadRequests.Remove(fileWithTime);
                    SetOtherArchiveIdInBigIndex(fileWithTime.Item.Container.FileInitializer, newIndexId);
                }

                execTimer.Stop("CreateNewIndexFromAddedFiles");
            }
        }

        #endregion

        #region protected functions

        protected void ProcessArchiveIndexes(bool withoutWaiting = false)
        {
            // A full cycle runs at most once per CheckForMergeDelayMs unless withoutWaiting forces
            // it. For example, a call 10 s after the last cycle does nothing, and one 31 s after
            // runs. Math.Abs also counts a clock moved back by more than 30 s as elapsed time.
            if (Math.Abs(DateTime.UtcNow.Subtract(_checkForMergeLastCall).TotalMilliseconds) > CheckForMergeDelayMs || withoutWaiting)
            {
                // The timestamp is taken before the work, so the interval is measured from cycle
                // start to cycle start.
                _checkForMergeLastCall = DateTime.UtcNow;

                List<TimestampedItem<ArchivePointer>> files;
                List<TimestampedItem<ArchivePointer>> newFilesToDelete;
                lock (SyncRoot)
                {
                    var timer = new SlowOperationLogger(1500);
                    timer.Start("");

                    //Сбираем файлы которые положили в индекс дольше 5 секунд назад
                    files = GetOldFilesAddedToIndex(withoutWaiting);
                    // Removal requests are copied under the lock; the originals leave
                    // CompletedReads one by one in DeleteOldIndexesForDeletedFiles.
                    newFilesToDelete = CopyFilesForDeleting();

                    timer.Stop("ProcessArchiveIndexes step 1");
                }

                // Pending files stay in ReadRequests until ReorderFrames removes them. Files in a
                // group whose attach fails, and files whose directory does not resolve, are
                // retried on a later cycle.
                if (files.Count > 0)
                {
                    //проводим аггрегацию индексов из которых брались файлы
                    var groupsOld = FilesGroupedByDeepness(files);
                    foreach (var oneGroup in groupsOld)
                    {
                        CreateMergedIndexFromAddedFiles(oneGroup);
                    }
                }

                if (newFilesToDelete.Count > 0)
                {
                    DeleteOldIndexesForDeletedFiles(newFilesToDelete);
                }

                lock (SyncRoot)
                {
                    var timer = new SlowOperationLogger(1500);
                    timer.Start("");

                    // Each channel gets one merge attempt per cycle. MergeToBigIndex takes
                    // SyncRoot again, which works because a Monitor lock is reentrant for the same
                    // thread.
                    foreach (var pendingQueue in _bigIndexStrategy.GetChannels())
                    {
                        MergeToBigIndex(pendingQueue);
                    }
                    timer.Stop("ProcessArchiveIndexes step 2");
                }

                //проверяем наступило ли время удаления индексов
                DeleteIndexesIfTime();
            }
        }

        #endregion

        #region private functions
              
        /// <summary>
        /// Makes one list per bucket of the classifier, fills them by GetBucket and returns the
        /// non-empty ones in bucket order. For example, with 3 buckets and files only in buckets 0
        /// and 2, it returns two groups, bucket 0 first. GetBucket must return a value from 0 to
        /// BucketCount() - 1, or the array access throws.
        /// </summary>
        private List<List<TimestampedItem<ArchivePointer>>> FilesGroupedByDeepness(List<TimestampedItem<ArchivePointer>> filesWaitingForProcessing)
        {
            //создаем массив под количество уровней
            var groupsArray = new List<TimestampedItem<ArchivePointer>>[_archiveTimelineGroupper.BucketCount()];
            for (var i = 0; i < groupsArray.Length; i++)
            {
                groupsArray[i] = new List<TimestampedItem<ArchivePointer>>();
            }

            foreach (var fileLink in filesWaitingForProcessing)
            {
                var deepness = _archiveTimelineGroupper.GetBucket(fileLink.Item.Container);
                groupsArray[deepness].Add(fileLink);
            }

            var listOfGroups = groupsArray.Where(oneGroup => oneGroup.Count > 0).ToList();

            return listOfGroups;
        }

        private void RaiseEventOnBigIndexLoaded(ArchivePointer fileLink, ArchiveDirectory groupSignature)
        {
            // The local copy keeps the null check and the call on the same delegate, even if a
            // listener is removed in between.
            var onBigIndexLoaded = _eventOnBigIndexLoaded;
            onBigIndexLoaded?.Invoke(fileLink, groupSignature);
        }

        /// <summary>
        /// Snapshots the waiting indexes under the lock, checks age and folder removal outside it,
        /// then drops the ready ones under the lock. An entry is ready when its age in seconds
        /// exceeds IndexDeletingDelaySec and storage allows removing its folder; any other entry
        /// stays for a later cycle.
        /// </summary>
        private void DeleteIndexesIfTime()
        {
            var waitingDeletingIndexes = new List<TimestampedItem<ArchiveIndex>>();
            var execTimer = new SlowOperationLogger(1500);
            lock (SyncRoot)
            {
                execTimer.Start("");
                waitingDeletingIndexes.AddRange(_dataForMerge.WriteRequests);
                execTimer.Stop("ProcessWaitingDeletingIndexes step 1");
            }
            if (waitingDeletingIndexes.Count > 0)
            {
                var readyToDelete = new List<TimestampedItem<ArchiveIndex>>();
                foreach (var oneIndexId in waitingDeletingIndexes)
                {
                    //если пора и можно удалять
                    if (Math.Abs(oneIndexId.Timestamp.Subtract(DateTime.UtcNow).TotalSeconds) > IndexDeletingDelaySec
                        && StorageDrive.CanRemoveFolder(oneIndexId.Item.Key))
                    {
                        readyToDelete.Add(oneIndexId);
                    }
                }

                lock (SyncRoot)
                {
                    execTimer.Start("");
                    foreach (var oneIndexId in readyToDelete)
                    {
                        // Only the holder's index list and the waiting list change here;
                        // associations were already updated when the index was emptied or merged.
                        ArchiveHolder.Indexes.Remove(oneIndexId.Item);
                        _dataForMerge.WriteRequests.Remove(oneIndexId);
                    }

                    execTimer.Stop("ProcessWaitingDeletingIndexes step 2");
                }
            }
        }

        /// <summary>
        /// Takes the next merged index and its sources from one channel. If every source pointer
        /// resolves, or can be loaded from disk, a directory is resolved for each pointer of the
        /// merged index and it is attached. On success, file locations move from the sources to the
        /// merged index, and the sources wait for deletion and leave the channel. On failure, none
        /// of this state changes.
        /// </summary>
        private void MergeToBigIndex(IPendingQueue pendingQueue)
        {
            ArchiveIndex mergedIndex;
            List<ArchiveIndex> sourceIndexes;
            var timer = new SlowOperationLogger(1500);
            lock (SyncRoot)
            {
                timer.Start("");
                if (!pendingQueue.TryTakeNext(out mergedIndex, out sourceIndexes))
                {
                    timer.Stop("MergeToBigIndex return 1");
                    return;
                }

                if (!LoadIndexesFromDisk(sourceIndexes))
                {
                    timer.Stop("MergeToBigIndex return 2");
                    return;
                }

                timer.Stop("MergeToBigIndex");
            }

            // Directories line up with the merged index's pointers; Resolve can yield null for a
            // pointer the handle table does not know.
            var directories = new ArchiveDirectory[mergedIndex.GetFilePointers().Length];
            for (var i = 0; i < mergedIndex.GetFilePointers().Length; i++)
            {
                directories[i] = FileKeeper.Resolve(mergedIndex.GetFilePointers()[i]);
            }

            if (TryAttach(mergedIndex, directories))
            {
                lock (SyncRoot)
                {
                    timer.Start("");
                    foreach (var filePtr in mergedIndex.GetFilePointers())
                    {
                        var record = EntryRecord.Read(filePtr);
                        SetOtherArchiveIdInBigIndex(record.FileInitializer, mergedIndex);
                        foreach (var sourceIndex in sourceIndexes)
                        {
                            // After this loop a file's location points to the merged index, and
                            // none of the source indexes remain in its association.
                            RemoveIndexFromAssociation(record.FileInitializer, sourceIndex);
                        }
                    }

                    foreach (var sourceIndex in sourceIndexes)
                    {
                        // Source indexes are not dropped at once; they wait in WriteRequests until
                        // DeleteIndexesIfTime finds them old enough.
                        _dataForMerge.WriteRequests.Add(new TimestampedItem<ArchiveIndex>(sourceIndex, DateTime.UtcNow));
                        pendingQueue.Remove(sourceIndex);
                    }

                    timer.Stop("MergeToBigIndex step 3");
                }
            }
        }

        /// <summary>
        /// Reloads each index that has any unresolved pointer from its stored file. Each loaded
        /// pointer is matched to the in-memory pointer with an equal entry record, and the loaded
        /// directory is registered under that pointer and passed to the cache listener. Loaded
        /// pointers without a match are ignored. The first exception returns false; indexes loaded
        /// before it stay registered.
        /// </summary>
        private bool LoadIndexesFromDisk(IEnumerable<ArchiveIndex> indexes)
        {
            var notLoadedIndexes = new List<ArchiveIndex>();
            foreach (var index in indexes)
            {
                if (index.GetFilePointers().Any(IsFileNotResolved))
                {
                    notLoadedIndexes.Add(index);
                }
            }

            foreach (var index in notLoadedIndexes)
            {
                ArchiveIndex loadedIndex = null;
                try
                {
                    using (var stream = StorageDrive.GetFileState(index.Key))
                    {
                        ArchiveDirectory[] loadedDirectories;
                        // The whole stream is read into one byte array, so its capacity must fit
                        // in an int.
                        BinarySerializer.ReadFileCollection(stream.ReadBytes((int)stream.Capacity()), 0, StorageDrive.Drive().DriveId, out loadedIndex, out loadedDirectories);
                        for (var i = 0; i < loadedIndex.GetFilePointers().Length; i++)
                        {
                            var record = EntryRecord.Read(loadedIndex.GetFilePointers()[i]);
                            // Matching goes by entry record equality because the freshly read
                            // pointers differ from the in-memory ones. Each lookup reads records
                            // again, so the cost grows with the product of both pointer counts.
                            var pos = Array.FindIndex(index.GetFilePointers(), ptr => EntryRecord.Read(ptr).Equals(record));
                            if (pos >= 0)
                            {
                                var foundPtr = index.GetFilePointers()[pos];
                                FileKeeper.Register(foundPtr, loadedDirectories[i]);
                                _indexCache.HandleEvent(new ArchivePointer(record, foundPtr), loadedDirectories[i]);
                            }
                        }
                    }
                }
                catch (Exception exception)
                {
                    ArchiveLogs.ErrorLog.LogException(exception, "Could not load an index from a hard disk.");
                    return false;
                }
                finally
                {
                    // Runs on success and on failure, releasing every entry created by
                    // deserialization; only the in-memory index's pointers are kept.
                    if (loadedIndex != null)
                    {
                        foreach (var ptr in loadedIndex.GetFilePointers())
                        {
                            EntryRecord.Release(ptr);
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Returns pending files older than FilesDelayedDeletingMs, or all of them when
        /// withoutWaiting is set. For example, a file enqueued 3 s ago is skipped and one enqueued
        /// 6 s ago is taken. Nothing is removed from the list here.
        /// </summary>
        private List<TimestampedItem<ArchivePointer>> GetOldFilesAddedToIndex(bool withoutWaiting)
        {
            var addedFiles = new List<TimestampedItem<ArchivePointer>>();
            foreach (var addedFile in _dataForMerge.ReadRequests)
            {
                if (Math.Abs(DateTime.UtcNow.Subtract(addedFile.Timestamp).TotalMilliseconds) > FilesDelayedDeletingMs
                    || withoutWaiting)
                {
                    addedFiles.Add(addedFile);
                }
            }
            return addedFiles;
        }

        /// <summary>
        /// ToList gives a separate list, so the caller can iterate while the originals are removed
        /// from CompletedReads.
        /// </summary>
        private List<TimestampedItem<ArchivePointer>> CopyFilesForDeleting()
        {
            //копируем
            return _dataForMerge.CompletedReads.ToList();
        }

        /// <summary>
        /// Builds one new index from the group's pointers whose directory resolves, then attaches
        /// it and, on success, hands it to ReorderFrames. For example, 10 files with 2 unresolved
        /// give an index of 8 pointers and the log line "cnt null fileLinks = 2/10".
        /// </summary>
        private void CreateMergedIndexFromAddedFiles(List<TimestampedItem<ArchivePointer>> filesWithTime)
        {
            //если есть что сливать
            if (filesWithTime.Count > 0)
            {
                //готовим данные что слили
                var filesForDeleting = new List<TimestampedItem<ArchivePointer>>();

                var sourcesArray = new List<ArchiveDirectory>();
                var dataPtrArray = new List<nint>();

                var countOfNull = 0;
                foreach (var fileWithTime in filesWithTime)
                {
                    var ptr = fileWithTime.Item.Address;
                    var groupSignature = FileKeeper.Resolve(ptr);
                    if (groupSignature != null)
                    {
                        filesForDeleting.Add(fileWithTime);
                        dataPtrArray.Add(ptr);
                        sourcesArray.Add(groupSignature);
                    }
                    else
                    {
                        countOfNull++;
                    }
                }

                if (countOfNull > 0)
                {
                    ArchiveLogs.ErrorLog.LogMessage(
                        $"cnt null fileLinks = {countOfNull}/{filesWithTime.Count}");
                }

                //готовим данные для дальнейших действий
                var index = new ArchiveIndex(new IndexKey(Guid.NewGuid(), Guid.Empty), dataPtrArray.ToArray());
                // When no pointer resolves, an index with zero pointers is still offered to
                // TryAttach.
                if (TryAttach(index, sourcesArray.ToArray()))
                {
                    //если добавление прошло успешно
                    ReorderFrames(filesForDeleting, sourcesArray, index);
                }
                else
                {
                    ArchiveLogs.ErrorLog.LogMessage("CreateNewIndexFromAddedFiles zero filelinks");
                }
            }
        }

        /// <summary>
        /// For each removed file, every index associated with its location loses the pointer whose
        /// entry record matches, and indexes left empty are collected. The location's association
        /// is then dropped and the file's entry released. The request leaves CompletedReads whether
        /// or not an association existed. Empty indexes are broadcast to the router and queued for
        /// delayed deletion.
        /// </summary>
        private void DeleteOldIndexesForDeletedFiles(ICollection<TimestampedItem<ArchivePointer>> filesForDelete)
        {
            if (filesForDelete.Count > 0)
            {
                var indexList = new List<ArchiveIndex>();
                lock (SyncRoot)
                {
                    var timer = new SlowOperationLogger(1500);
                    timer.Start("");
                    // The sizes feed only the log: the average pointer count of the visited
                    // indexes before removal. For example, indexes of 4 and 6 pointers give 5.
                    double avgNum = 0;
                    var avgDeno = 0;
                    foreach (var fileForDelete in filesForDelete)
                    {
                        var match = fileForDelete.Item.Container.FileInitializer;
                        IndexAssociation archiveIndexIdSet;
                        //получаем индексы, в которых файл можно найти
                        if (ArchiveHolder.Associations.TryRetrieve(match, out archiveIndexIdSet))
                        {
                            foreach (var indexId in archiveIndexIdSet)
                            {
                                var index = ArchiveHolder.FindIndexByGuid(indexId);
                                avgNum += index.GetFilePointers().Length;
                                avgDeno++;
                                //удаляем из найденного индекса неактуальный файл
                                var pos = Array.FindIndex(index.GetFilePointers(), filePtr => EntryRecord.Read(filePtr).Equals(EntryRecord.Read(fileForDelete.Item.Address)));
                                if (pos >= 0)
                                {
                                    index.RemoveFileAt(pos);
                                    //если в индексе нет файлов
                                    if (index.GetFilePointers().Length == 0)
                                    {   
                                        indexList.Add(index);
                                    }
                                }
                            }
                            // The whole association is dropped, even if some associated index did
                            // not contain the file.
                            ArchiveHolder.Associations.Remove(match);
                            if (ArchiveHolder.Associations.CountFiles(match.Description, match.FolderId) == 0)
                            {
                                StorageDrive.HasFolderEntry(match.Description, match.FolderId);
                            }
                            //удаляем файл
                            EntryRecord.Release(fileForDelete.Item.Address);
                        }
                    
                        _dataForMerge.CompletedReads.Remove(fileForDelete);
                    }

                    foreach (var index in indexList)
                    {
                        _bigIndexStrategy.Broadcast(index);
                    }

                    if (indexList.Count > 0)
                    {
                        foreach (var index in indexList)
                        {
                            _dataForMerge.WriteRequests.Add(new TimestampedItem<ArchiveIndex>(index, DateTime.UtcNow));
                        }
                    }

                    timer.Stop($"DeleteOldIndexesForDeletedFiles filesForDelete={filesForDelete.Count}, avgIndexSize={(avgDeno == 0 ? 0 : avgNum / avgDeno)}");
                }
            }
        }

        /// <summary>
        /// Removes every occurrence of the index from the location's set, so repeated adds are
        /// undone too. The association is deleted when the set becomes empty and stored back
        /// otherwise; an unknown location is left alone.
        /// </summary>
        private void RemoveIndexFromAssociation(IItemLocation initializer, ArchiveIndex archiveIndex)
        {
            if (!ArchiveHolder.Associations.TryRetrieve(initializer, out var indexIds))
            {
                return;
            }

            while (indexIds.Contains(archiveIndex))
            {
                indexIds.Remove(archiveIndex);
            }

            if (indexIds.GetCount() == 0)
            {
                ArchiveHolder.Associations.Remove(initializer);
            }
            else
            {
                ArchiveHolder.Associations.Store(initializer, indexIds);
            }
        }

        /// <summary>
        /// Adds the index to the location's association, creating the set when missing, and stores
        /// it back. It also registers the index in the holder's list if absent. The shown code does
        /// not check the set for an existing entry before adding.
        /// </summary>
        private void SetOtherArchiveIdInBigIndex(IItemLocation initializer, ArchiveIndex archiveIndexId)
        {                
            if (!ArchiveHolder.Associations.TryRetrieve(initializer, out var indexIds))
            {
                indexIds = new IndexAssociation();
            }
            indexIds.Add(archiveIndexId);
            ArchiveHolder.Associations.Store(initializer, indexIds);

            if (!ArchiveHolder.Indexes.Contains(archiveIndexId))
            {
                ArchiveHolder.Indexes.Add(archiveIndexId);
            }
        }

        private bool IsFileNotResolved(nint filePtr)
        {
            return FileKeeper.Resolve(filePtr) == null;
        }
        #endregion

        #region protected fields and properties

        protected readonly IArchiveStorage StorageDrive;
        protected readonly IHandleTable FileKeeper;
        protected readonly ArchiveIndexFinder ArchiveHolder;
        /// <summary>
        /// This single lock guards the request queues, the holder's collections and the router.
        /// </summary>
        protected readonly object SyncRoot = new object();

        #endregion

        #region private fields and properties

        /// <summary>
        /// Minimum interval between two unforced cycles of ProcessArchiveIndexes.
        /// </summary>
        private const double CheckForMergeDelayMs = 30000;
        /// <summary>
        /// Age a pending file must reach before GetOldFilesAddedToIndex takes it for a new index.
        /// </summary>
        private const double FilesDelayedDeletingMs = 5000;
        /// <summary>
        /// Compared with TotalSeconds, so an index waits more than 5000 seconds, about 83 minutes,
        /// before deletion.
        /// </summary>
        private const double IndexDeletingDelaySec = 5000;

        private Action<ArchivePointer, ArchiveDirectory> _eventOnBigIndexLoaded;
        /// <summary>
        /// Starting at construction time means the first unforced cycle runs no sooner than 30 s
        /// after construction.
        /// </summary>
        private DateTime _checkForMergeLastCall = DateTime.UtcNow;
        private readonly ChannelRouter _bigIndexStrategy;
        private readonly IEventListener _indexCache;
        /// <summary>
        /// ReadRequests holds files waiting to enter an index, CompletedReads holds files waiting
        /// to leave indexes, and WriteRequests holds indexes waiting for deletion.
        /// </summary>
        private readonly RequestQueues _dataForMerge;
        private readonly AgeClassifier _archiveTimelineGroupper;
        #endregion

        #region constructors

        /// <summary>
        /// Every dependency is required; the router is created over the same age classifier that
        /// FilesGroupedByDeepness uses.
        /// </summary>
        protected IndexManagerBase(IArchiveStorage storageDrive, ArchiveIndexFinder archiveIndexesHolder, IHandleTable filesKeeper, IEventListener cacheManager, AgeClassifier filesGrouppingByDeepness)
        {
            if (storageDrive == null)
                throw new ArgumentNullException(nameof(storageDrive));
            if (archiveIndexesHolder == null)
                throw new ArgumentNullException(nameof(archiveIndexesHolder));
            if (filesKeeper == null)
                throw new ArgumentNullException(nameof(filesKeeper));
            if (cacheManager == null)
                throw new ArgumentNullException(nameof(cacheManager));
            if (filesGrouppingByDeepness == null)
                throw new ArgumentNullException(nameof(filesGrouppingByDeepness));

            FileKeeper = filesKeeper;
            StorageDrive = storageDrive;
            ArchiveHolder = archiveIndexesHolder;
            _indexCache = cacheManager;
            _dataForMerge = new RequestQueues();
            _archiveTimelineGroupper = filesGrouppingByDeepness;
            _bigIndexStrategy = new ChannelRouter(_archiveTimelineGroupper);
        }
        #endregion
    }
}
