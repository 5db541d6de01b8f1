/*
 * Writes archive chunks into per-drive files and frees space by deleting old files. When the
 * instance is writable, the constructor builds one ChunkWriter per drive, each sharing this
 * instance's synchronizers, scheduler, listener registry, load tracker and handle table. It also
 * builds one delete executor per drive id, whether writable or not. Assign sends a copy of each
 * chunk to a keyed queue from the shared scheduler. MapItem closes the key's current writer under
 * its synchronizer lock, has the subclass create the next file, then records it in the repository
 * and trackers. ReleaseOldFiles runs a per-drive space check first, then hands expired files to
 * each drive's delete executor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using Gardalor.NewArchive;
using ArchiveCommon;

namespace ArchiveStorage
{    
    internal abstract class ArchiveWriterBase : IArchiveContext
        , IHandleResolver
        , IItemMapper
    {
		protected IItemLockManager Settings;
        /// <summary>
        /// DeleteOldArchiveFilesIfNeed dereferences this for every drive, but the constructor does
        /// not set it, so it has to be assigned before ReleaseOldFiles runs.
        /// </summary>
        protected IArchiveReaderFactory SpaceChecker;
        protected bool IsReadOnly;
        /// <summary>
        /// Holds the caller's list itself, not a copy; Assign picks from it at random when a key is
        /// first scheduled.
        /// </summary>
        protected readonly List<IArchiveStorage> Drives;
        /// <summary>
        /// Stays null in read-only mode, so Reserve and Stop can only be used on a writable
        /// instance.
        /// </summary>
        protected readonly List<IArchiveDescriptor> DriveWriters;
        protected readonly IRecordIndex Format;
        private readonly IHandleTable handleTable;
        /// <summary>
        /// Keyed by drive id. Expired files on a drive with no entry here are never deleted.
        /// </summary>
        private readonly Dictionary<Guid, AsyncDeleteExecutor> deleteExecutors;
		[SpecialName]
		public abstract IArchiveRepository Repository();
		[SpecialName]
		public abstract Guid ContextId();
		[SpecialName]
        public IHandleTable HandleTable() { return handleTable; }
		public abstract ArchiveDirectory GetHandleFor(ArchivePointer pointer);
		[SpecialName]
		protected abstract long GetRetentionPeriod();
		[SpecialName]
		protected abstract ITimestampRegistry GetRetentionManager();
        /// <summary>
        /// Shared with every ArchiveFile. MapItem takes the per-key synchronizer from it to swap
        /// FileWriter.
        /// </summary>
        public readonly WriteSynchronizerRegistry WriteSynchronizers = new WriteSynchronizerRegistry();
        /// <summary>
        /// Shared with every ArchiveFile; Assign gets each key's queue from it.
        /// </summary>
        private readonly IChannelScheduler channelScheduler = new KeyedQueueStore();
        /// <summary>
        /// CreateNewFile sets both this and DriveSizeTracker for a drive to the new file's header
        /// length.
        /// </summary>
        protected readonly IOffsetTracker FileIndex = new DriveByteTally();
        protected readonly IFileRecordStore DriveSizeTracker = new DriveWriteStatistics();
        private readonly IListenerRegistry listenerRegistry = new ListenerRegistry();
        /// <summary>
        /// Gets every chunk copy queued by Assign, is passed to each ArchiveFile and is returned by
        /// OpenCursor.
        /// </summary>
        private readonly ArchiveLoad archiveLoad = new ArchiveLoad();
        /// <summary>
        /// A per-thread cache from key to queue, so repeat Assign calls on the same thread skip the
        /// scheduler. Entries are never removed here.
        /// </summary>
        private readonly ThreadLocal<Dictionary<ArchiveCommon.ArchiveKey, KeyedQueue>> threadQueues = new ThreadLocal<Dictionary<ArchiveCommon.ArchiveKey, KeyedQueue>>(() => new Dictionary<ArchiveCommon.ArchiveKey, KeyedQueue>());

        protected ArchiveWriterBase(IItemLockManager settings, List<IArchiveStorage> drives, IArchiveRepository repository
            , IOwnershipUpdater ownershipUpdater, IHandleTable handles, IRecordIndex recordIndex, ArchiveCallbacks callbacks, bool isReadOnly)
        {
            Settings = settings;
            Format = recordIndex;
            Drives = drives;
            IsReadOnly = isReadOnly;
            handleTable = handles;
            if (IsReadOnly == false)
            {
                DriveWriters = new List<IArchiveDescriptor>();
                for (int index = 0; index < Drives.Count; ++index)
                {
                    // Each ArchiveFile gets this instance as its item mapper, so MapItem is
                    // reachable from the per-drive writers.
                    var mapper = this;
                    // Each drive gets its own decider, all built over the same record index.
                    var thinningDecider = new ThinningDecider(new ThinningRuleResolver(Format));
                    IArchiveDescriptor writer = new ChunkWriter(new ArchiveFile(
                        drives[index].Drive().DriveId
                        , repository
                        , WriteSynchronizers
                        , channelScheduler
                        , listenerRegistry
                        , ownershipUpdater
                        , mapper
                        , archiveLoad
                        , HandleTable()
                        , Format
                        , callbacks
                        , drives[index].Drive().SequentialWriteFramesCount
                        , thinningDecider));
                    DriveWriters.Add(writer);
                }
            }
            // Executors are created for read-only instances too. Two drives with the same DriveId
            // make Dictionary.Add throw ArgumentException.
            deleteExecutors = new Dictionary<Guid, AsyncDeleteExecutor>();
            foreach (var driveInfo in drives)
            {
                var queue = new AsyncDeleteExecutor($"async file delete executor driveId={driveInfo.Drive().DriveId}");
                deleteExecutors.Add(driveInfo.Drive().DriveId, queue);
            }
        }
        
		/// <summary>
		/// Called for a key whose next file is needed. It gets the key's synchronizer and last
		/// file, downgrades that file from WritingAndReading to reading, and then creates the new
		/// file. Each Start/Stop pair times one step against the 1500 threshold. The result is null
		/// when the subclass cannot create the file.
		/// </summary>
		public FileHolder MapItem(TimedLink link)
		{
			var stopwatch = new SlowOperationLogger(1500);
			stopwatch.Start("");
			var synchronizer = WriteSynchronizers.GetSynchronizer(link.Link);
			stopwatch.Stop("SyncHolder.GetSynchronizer");

			stopwatch.Start("");
			var lastFile = Repository().GetItem(link.Link);
			stopwatch.Stop("FilesCache.TryGetLastFile");

			stopwatch.Start("");
			if (lastFile != null)
			{
				// Only a file still marked WritingAndReading is downgraded, so the previous file
				// stops being the write target before the next one exists.
				if (EntryRecord.Read(lastFile.Address).GetStatus() == FileStatuses.WritingAndReading)
				{
					SetFileStatusAsReading(lastFile);
				}
			}
			stopwatch.Stop("SetFileStatusAsReading");

			var deepness = GetDeepness(link.Link);
			stopwatch.Start("");
			var result = CreateNewFile(synchronizer, link, lastFile, deepness);
			stopwatch.Stop("CreateNewFile");

			return result;
		}
		
		protected abstract FileHolder TryCreateFile(FileContext info);
		protected abstract Point2D GetDeepness(ArchiveKey key);
        protected abstract bool TryDeleteFile(ArchivePointer file);
        protected abstract void SetFileStatusAsReading(ArchivePointer file);

        public void Assign(ChunkReader chunk)
        {
            if (IsReadOnly)
            {
                throw new ArchiveInternalException("Attempting to write to the archive in read-only mode.");
            }
            var key = chunk.Key;
            KeyedQueue queue;
            ChunkReader copy;
            // This thread has no cached queue for the key yet, so one is fetched from the
            // scheduler and cached.
            if (!threadQueues.Value.TryGetValue(key, out queue))
            {
                // When no thread has scheduled the key, one drive is chosen, for example index 0
                // to 2 out of three drives, and given permission for the key.
                if (!channelScheduler.IsScheduled(key))
                {
                    // With no drives the chunk is logged and dropped, and no queue is cached for
                    // the key.
                    if (Drives.Count == 0)
                    {
                        ArchiveLogs.ErrorLog.Write("No disks for recording archive.");
                        return;
                    }
                    var drive = Drives[new Random().Next(Drives.Count)];
                    listenerRegistry.AddPermission(drive.Drive().DriveId, key);
                }
                queue = channelScheduler.GetSchedule(key);
                threadQueues.Value.Add(key, queue);
            }
            // The copy, not the caller's chunk, is counted in the load and queued.
            copy = chunk.Clone();
            archiveLoad.AddChunk(copy);
            queue.queue.Enqueue(copy);
        }

        /// <summary>
        /// If no writer has driveId, Find returns null and the call throws NullReferenceException.
        /// </summary>
        public bool Reserve(Guid driveId, int level)
        {
            return DriveWriters.Find(writer => writer.ArchiveId() == driveId).IsCompatibleWith(level);
        }


        /// <summary>
        /// Runs two full passes, so every writer gets SupportsLevel(0) before any writer gets
        /// SupportsLevel(600000).
        /// </summary>
        public virtual void Stop()
        {
            foreach (var writer in DriveWriters)
                writer.SupportsLevel(0);
            foreach (var writer in DriveWriters)
                writer.SupportsLevel(600000);
        }

        public ArchiveCursor OpenCursor() { return archiveLoad; }

        /// <summary>
        /// The old writer is disposed under the lock and the new one is stored under the lock.
        /// TryCreateFile runs between the two, outside the lock.
        /// </summary>
        private FileHolder CreateNewFile(
              WriteSynchronizer writeSynchronizer
            , TimedLink fileCreationInfo
            , ArchivePointer prevFile
            , Point2D deepnessInfo)
        {
            var stopwatch = new SlowOperationLogger(1500);

			// Обязательно очищаем предыдущий FileWriter, открытый на предыдущем диске, если он там есть
			lock (writeSynchronizer.LockObject)
			{
				if (writeSynchronizer.FileWriter != null)
				{
					stopwatch.Start("");
					writeSynchronizer.FileWriter.Dispose();
					writeSynchronizer.FileWriter = null;
					stopwatch.Stop($"writeSynchronizer.FileWriter.Dispose();");
				}
			}

			stopwatch.Start("");
			var info = new FileContext(fileCreationInfo, prevFile, deepnessInfo, false);
			var createResult = TryCreateFile(info);
            stopwatch.Stop("TryCreateFile");
            // On failure the synchronizer is left with a null FileWriter and nothing is added to
            // the repository.
            if (createResult == null)
                return null;
            lock (writeSynchronizer.LockObject)
            {
                writeSynchronizer.FileWriter = createResult.Header;
            }
			stopwatch.Start("");
			Repository().Insert(createResult.Result);
            // Despite the name, this holds the new file's header length, which both trackers
            // record for the file's drive.
            var lastFileCreationGlobalTicks = createResult.Result.Container.FileHeader.Length;
            FileIndex.SetOffset(createResult.Result.Container.FileInitializer.DriveId, lastFileCreationGlobalTicks);
            DriveSizeTracker.SetSize(createResult.Result.Container.FileInitializer.DriveId, lastFileCreationGlobalTicks);
            stopwatch.Stop("FilesCache.AddFile(createResult.File)");
            return createResult;
        }

		protected void ReleaseOldFiles(List<IArchiveStorage> storageDrives, long fileSize)
		{
			// The space check on each drive runs before the retention-based deletion.
			DeleteOldArchiveFilesIfNeed(storageDrives, fileSize);
            DeleteExpiredFiles(storageDrives, fileSize);
		}

        private void DeleteExpiredFiles(List<IArchiveStorage> storageDrives, long fileSize)
        {
            var expiredFiles = Repository().Query(GetRetentionPeriod(), storageDrives);
            // Files are grouped by drive id so each group goes to that drive's own executor.
            foreach (var driveFiles in expiredFiles.GroupBy((ArchivePointer file) => file.Container.FileInitializer.DriveId))
            {
                var driveId = driveFiles.Key;
                // Building the list now gives the queued lambda a fixed set of files, not a
                // deferred query.
                var filesForDelete = driveFiles.ToList();
                if (deleteExecutors.TryGetValue(driveId, out var queue))
                {
                    queue.ExecuteAsync(() => DeleteFiles(filesForDelete));
                }
            }
        }

        /// <summary>
        /// Runs on a drive's delete executor thread. Each file is marked WaitingDeletion if it is
        /// not already, then passed to TryDeleteFile, whose result is not used here.
        /// </summary>
        private void DeleteFiles(List<ArchivePointer> filesForDelete)
        {
            var stopwatch = new SlowOperationLogger(2000);
            stopwatch.Start("");
            foreach (var file in filesForDelete)
            {
                // A file an earlier pass deleted (the pending list hands it out again until then).
                if (EntryRecord.IsReleased(file.Address))
                    continue;
                if (EntryRecord.Read(file.Address).GetStatus() != FileStatuses.WaitingDeletion)
                {
                    SetFileStatusAsWaitingDeletion(file);
                }
                TryDeleteFile(file);
            }
            stopwatch.Stop($"DeleteFiles Main Cycle. filesForDelete.Count = {filesForDelete.Count}");
        }

        
        private void DeleteOldArchiveFilesIfNeed(List<IArchiveStorage> storageDrives, long fileSize)
        {
            foreach (var driveInfo in storageDrives)
            {
                // A reader is built per drive for the given file size. Only when it is active and
                // its Timestamp is zero or below does the retention manager get a TryGetOffset
                // call for that drive, with the output discarded.
                var status = SpaceChecker.CreateReader(driveInfo, fileSize);
                if (status.IsActive && status.Timestamp <= 0)
                {
                    var stopwatch = new SlowOperationLogger(2000);
                    stopwatch.Start("");
                    if (GetRetentionManager().IsAlive())
                        GetRetentionManager().TryGetOffset(driveInfo.Drive().DriveId, out var _);
                    stopwatch.Stop("DeleteOldArchiveFilesIfNeed");
                }
            }
        }

        protected abstract void SetFileStatusAsWaitingDeletion(ArchivePointer file);

		public abstract void Start();
		public abstract void Flush();
		public abstract IArchiveSession OpenSession(ArchivePointer file);
    }
}
