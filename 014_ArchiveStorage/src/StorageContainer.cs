/*
 * Loads the archive's file index from a set of storage drives at start-up, then places new files
 * on drives and deletes old ones in the background. The constructor checks its inputs and sizes
 * the cache budget. Start loads the drives in parallel, keeps one resolver per drive that loaded,
 * inserts every file into the repository in date order, and then starts the background loop unless
 * the container is read-only. New files are offered first to main drives and then to emergency
 * drives. Most lookups by drive id use driveManagerDictionary, so they work only for drives that
 * Start loaded successfully.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Gardalor.Archiving;
using Gardalor.Config;
using Gardalor.NewArchive;
using Gardalor.Util;
using ArchiveCommon;

namespace ArchiveStorage
{
    /// <summary>
    /// A writer-base subclass that feeds the repository, context id, retention period and retention
    /// manager back to its base through overrides, and owns the per-drive resolvers built in Start.
    /// </summary>
    internal class StorageContainer : ArchiveWriterBase
    {
        /// <summary>
        /// Maps a drive id to its resolver. Start rebuilds it from indexDataReadedDrives once every
        /// load task has finished. Lookups through the indexer throw KeyNotFoundException for a
        /// drive whose load failed.
        /// </summary>
        private readonly Dictionary<Guid, FileIndexResolver> driveManagerDictionary = new Dictionary<Guid, FileIndexResolver>();

        /// <summary>
        /// Guards indexDataReadedDrives while several load tasks append to it. TryCreateFile also
        /// holds it while iterating driveManagerDictionary.
        /// </summary>
        private readonly object indexDataReadSyncLocker = new object();

        /// <summary>
        /// Collects resolvers from the load tasks. A drive appears here only if
        /// LoadRowsDataFromStorage finished without an exception.
        /// </summary>
        private readonly List<FileIndexResolver> indexDataReadedDrives = new List<FileIndexResolver>();

        private readonly Guid storageContainerId;
        private readonly long storageContainerThresholdInDaysForDelete;
        /// <summary>
        /// A threshold in minutes. GetSortedDrivesByPriorityToCreateFile compares it with the gap
        /// between a drive's earliest date and the earliest date across all drives.
        /// </summary>
        private readonly double minimumTimeForAddingToAuxiliaryDrive;
        /// <summary>
        /// Used both to get each drive's earliest date when ranking drives and to get first-file
        /// timestamps and apply SetSpeed in the retention pass.
        /// </summary>
        private readonly ITimestampRegistry externalArchiveFreeSpaceCleaner;

        /// <summary>
        /// Wraps ProcessFileForBackgroundWriterUnderLock. LoopWorkFunc applies it to
        /// WriteSynchronizers every 2000.
        /// </summary>
        private readonly IStateNotifier stateNotifier;

        private readonly IArchiveRepository filesCache;

        /// <summary>
        /// A BudgetThrottler built with the byte budget computed in the constructor. It is passed
        /// to every drive loader and resolver, and its HandleEvent is registered as a frame
        /// listener on each drive.
        /// </summary>
        private readonly IEventListener compareController;

        /// <summary>
        /// A SemaphoreLimiter. OpenSession holds one Chunk only around GetFileState, and the same
        /// limiter is passed to readers and to LoadIndexForFile.
        /// </summary>
        private readonly IChunkProvider cacheMemoryAttributesUpdater;

        /// <summary>
        /// Shared by every StreamMediaWriter created in TryCreateCompiledFile. Stop disposes it
        /// last.
        /// </summary>
        private readonly ArchiveKeys.IChunkAllocator cacheReservedMemory;

        private readonly IItemSizeCalculator fileSizeCalculator;

        /// <summary>
        /// Runs ReleaseOldFiles off the caller's thread when a drive lacks space during file
        /// creation.
        /// </summary>
        private readonly AsyncDeleteExecutor fileDeleteAsyncExecutor;

        /// <summary>
        /// Both the number of load threads in Start and the modulus for the round-robin drive
        /// assignment in CreateWorkQueue.
        /// </summary>
        private readonly int numberOfStreamsForDownload;

        /// <summary>
        /// Tick of the last FileIndex.Commit, so the commit runs at most once per 600000 interval
        /// during drive ranking.
        /// </summary>
        private int lastWeightRegenerationTick;

        /// <summary>
        /// Set only by StopThread. LoopWorkFunc checks it on each pass.
        /// </summary>
        private bool needStopComparator;

        /// <summary>
        /// Floor in MB that the cache budget is raised to after all other sizing.
        /// </summary>
        private const int MinPhysicalMemorySizeToReadInMbytes = 10;

        /// <summary>
        /// Default cache budget in MB before any cap: 128 on a 32-bit OS, and 20480 on a 64-bit OS
        /// on the next line.
        /// </summary>
        private const int sizePhysicalMemoryForOneCachedFileOn32BitVersion = 128;
        private const int sorSizePhysicalMemoryForOneCachedFileOn64BitVersion = 20480;

        /// <summary>
        /// Fixed name of the channel catalog file in each drive's storage path. Flush writes it and
        /// TryInitializeStorageContainerFolderIndex reads it.
        /// </summary>
        private const string ChannelsInfoFileName = "06cfa7e917964f50ae1c0e39395ee808.dsc";

        public override IArchiveRepository Repository() {
            return filesCache;
        }

        /// <summary>
        /// The same id is stamped into every StreamInfo that Start stores in Format.
        /// </summary>
        public override Guid ContextId() {
            return storageContainerId;
        }

        protected override long GetRetentionPeriod() {
            return storageContainerThresholdInDaysForDelete;
        }

        protected override ITimestampRegistry GetRetentionManager() {
            return externalArchiveFreeSpaceCleaner;
        }

        /// <summary>
        /// Checks the arguments, keeps the collaborators, and derives the byte budget for
        /// compareController. Example on a 64-bit OS with config 0 and 8192 MB free: min(20480,
        /// 8192/10 = 819) = 819, then max(819, 10) = 819 MB, giving 858783744 bytes.
        /// </summary>
        public StorageContainer(
            Guid storageContainerId, long storageContainerThresholdInDaysForDelete, double minimumTimeForAddingToAuxiliaryDrive, List<IArchiveStorage> storageDrives,
            ITimestampRegistry externalArchiveFreeSpaceCleaner, IRecordIndex mediaDescriptionsInfo, IArchiveRepository filesCache, IItemLockManager drivesAvailability,
            IArchiveReaderFactory availableSpaceCalculator, IOwnershipUpdater writeStatisticUpdater, IHandleTable handleTable,
            ICommonConfigReader commonConfigReader, SemaphoreOptions semaphoreOptions, ArchiveCallbacks archiveCallbacks,
            int storagePhysicalMemoryRamInMbytesForCachedFiles, int numberOfStreamsForDownload, bool isReadOnly = false)
            : base(drivesAvailability, storageDrives, filesCache, writeStatisticUpdater, handleTable, mediaDescriptionsInfo, archiveCallbacks, isReadOnly)
        {
            if (storageDrives == null) {
                throw new ArgumentNullException("storageDrives");
            }
            if (externalArchiveFreeSpaceCleaner == null) {
                throw new ArgumentNullException("externalArchiveFreeSpaceCleaner");
            }
            if (mediaDescriptionsInfo == null) {
                throw new ArgumentNullException("mediaDescriptionsInfo");
            }
            if (filesCache == null) {
                throw new ArgumentNullException("filesCache");
            }
            if (drivesAvailability == null) {
                throw new ArgumentNullException("drivesAvailability");
            }
            if (availableSpaceCalculator == null) {
                throw new ArgumentNullException("availableSpaceCalculator");
            }
            if (writeStatisticUpdater == null) {
                throw new ArgumentNullException("writeStatisticUpdater");
            }
            if (commonConfigReader == null) {
                throw new ArgumentNullException("commonConfigReader");
            }
            if (semaphoreOptions == null) {
                throw new ArgumentNullException("semaphoreOptions");
            }
            // Zero or a negative count is rejected because the value becomes an array length and a
            // modulus divisor in CreateWorkQueue.
            if (numberOfStreamsForDownload <= 0) {
                throw new ArgumentOutOfRangeException(string.Format("Number of streams ({0}) allocated to download the archive must be positive", numberOfStreamsForDownload));
            }

            this.externalArchiveFreeSpaceCleaner = externalArchiveFreeSpaceCleaner;
            this.storageContainerId = storageContainerId;
            this.storageContainerThresholdInDaysForDelete = storageContainerThresholdInDaysForDelete;
            this.minimumTimeForAddingToAuxiliaryDrive = minimumTimeForAddingToAuxiliaryDrive;
            // The notifier's callback is the same method that StopAsyncExecutor calls to close
            // pending writers.
            this.stateNotifier = new ExpiryNotifier(ProcessFileForBackgroundWriterUnderLock);
            this.filesCache = filesCache;
            // SpaceChecker is used for the space bookkeeping throughout: SetLimit on load and
            // create, Trim on delete and shorten, and CreateReader when choosing drives.
            this.SpaceChecker = availableSpaceCalculator;
            this.cacheMemoryAttributesUpdater = new SemaphoreLimiter(semaphoreOptions);
            this.cacheReservedMemory = CacheReservedMemory.Create1MbOfSize(64L*1024*1024, 8*1024*1024);
            this.fileSizeCalculator = new ArchiveSizeEstimator(new ChannelArchiveModeProvider(commonConfigReader));

            this.numberOfStreamsForDownload = numberOfStreamsForDownload;

            // Environment.Is64BitOperatingSystem reports the bitness of the OS, not of the
            // process, so a 32-bit process on a 64-bit OS still starts from 20480.
            long fileCachedPlainSizeInMb = Environment.Is64BitOperatingSystem
                                               ? sorSizePhysicalMemoryForOneCachedFileOn64BitVersion
                                               : sizePhysicalMemoryForOneCachedFileOn32BitVersion;

             // если конфигурацией передано, то используется конфигурация

            if (storagePhysicalMemoryRamInMbytesForCachedFiles == 0) {
                // If the system-info query throws, the error is logged and the bitness default
                // stays in place, still subject to the floor below.
                try {
                    PerformanceInfo performanceData = ConfigHub.GetInstance().GetSystemInfo().GetPerformanceInfo();
                    long physicalMemory = performanceData.PhysicalTotalBytes;
                    long freePhysicalMemory = performanceData.PhysicalAvailableBytes;

                    // Caps the budget at one tenth of free RAM in MB. Example: 500 MB free gives
                    // 50, so the budget becomes min(20480, 50) = 50.
                    fileCachedPlainSizeInMb = Math.Min( fileCachedPlainSizeInMb, freePhysicalMemory / 1024 / 1024 / 10);

                    ArchiveLogs.InfoLog.LogInfo(string.Format( "The size of the physical memory RAM: {0:0.00} The size of the physical memory RAM: ", physicalMemory / 1024d / 1024));
                    ArchiveLogs.InfoLog.LogInfo( string.Format( "The size of the free physical memory RAM: {0:0.00} The size of the physical memory RAM: ", freePhysicalMemory / 1024d / 1024));
                } catch (Exception ex) {
                    ArchiveLogs.ErrorLog.LogException( ex, "Error when querying the size of the available RAM.");
                }
            } else {
                // A configured value is taken as is, with no cap by free memory; only the floor on
                // the next step applies.
                fileCachedPlainSizeInMb = storagePhysicalMemoryRamInMbytesForCachedFiles;
            }

            // Example: a configured 5 is raised to 10.
            fileCachedPlainSizeInMb = Math.Max( fileCachedPlainSizeInMb, MinPhysicalMemorySizeToReadInMbytes);
            // The product is computed in long. 20480 * 1048576 = 21474836480, which would overflow
            // int.
            this.compareController = new BudgetThrottler( handleTable, fileCachedPlainSizeInMb*(1024*1024));
            this.fileDeleteAsyncExecutor = new AsyncDeleteExecutor("storage container async files delete executor");
        }

        /// <summary>
        /// Throws KeyNotFoundException for a drive id that has no resolver.
        /// </summary>
        private IPurgeGate GetFolderIndexGenerator(Guid driveId)
        {
            return driveManagerDictionary[driveId].GetFolderIndexGenerator();
        }

        /// <summary>
        /// The order matters: the drives load in parallel, then driveManagerDictionary is rebuilt,
        /// all handles are sorted by date and inserted into filesCache, the index restore starts,
        /// filesCache is compacted, and finally the background loop starts. Lookups by drive id
        /// depend on the rebuild, which happens only after every load task has finished.
        /// </summary>
        public override void Start()
        {
            var driveAndItsFilesList = new List<IntPtr>();
            // Drops resolvers left by an earlier call, so the dictionary holds only drives loaded
            // this time.
            indexDataReadedDrives.Clear();

            List<DriveBatch>[] threadQueues = CreateWorkQueue();
            ArchiveLogs.InfoLog.LogInfo(string.Format("Created {0} Flows to download archive", threadQueues.Length));
            foreach (List<DriveBatch> storageDriveHandlingQueues in threadQueues)
            {
                string strDrives = string.Empty;
                foreach (var item in storageDriveHandlingQueues)
                {
                    strDrives += item.GetDrive().Drive().StoragePath + Environment.NewLine;
                }
                ArchiveLogs.InfoLog.LogInfo(string.Format("The next set of disks for loading in one thread: \n{0}", strDrives));
            }

            var tasks = new List<Task>();
            foreach (var storageDriveHandlingQueues in threadQueues)
            {
                // Each task handles its drives one after another. LongRunning asks the scheduler
                // for a dedicated thread rather than a pool thread.
                var task = new Task(() => {
                    foreach (DriveBatch handlingQueue in storageDriveHandlingQueues) {
                        LoadRowsDataFromStorage(handlingQueue, compareController);
                    }
                }, TaskCreationOptions.LongRunning);
                task.Start();
                tasks.Add(task);
            }
            // Load failures do not fault the tasks, because LoadRowsDataFromStorage catches and
            // logs its own exceptions; a failed drive is simply missing from
            // indexDataReadedDrives.
            Task.WaitAll(tasks.ToArray());

            // Dictionary.Add throws ArgumentException if two loaded drives report the same
            // DriveId.
            driveManagerDictionary.Clear();
            foreach (var storageDriveHandlingQueue in indexDataReadedDrives) {
                driveManagerDictionary.Add(storageDriveHandlingQueue.GetStorageDrive().Drive().DriveId, storageDriveHandlingQueue);
            }

            ISyncController t = new ExecutionTimeLogger(ArchiveLogs.InfoLog, true);
            t.Start("All information from hard drives is read.");

            MemoryUtil.Collect();
            foreach (List<DriveBatch> storageDriveHandlingQueues in threadQueues) {
                foreach (DriveBatch handlingQueue in storageDriveHandlingQueues) {
                    // Collects the handles that LoadRowsDataFromStorage appended to each batch,
                    // including batches of drives whose resolver failed after the append.
                    driveAndItsFilesList.AddRange(handlingQueue.GetHandles());
                }
            }

            t.Start(string.Format("We start sorting archive files, the number of files: {0}", driveAndItsFilesList.Count));
            // Sorting first means filesCache receives the files in date order across all drives.
            FileSorter.SortByFileDate(driveAndItsFilesList);
            t.Stop(string.Format("Finished sorting archive files, number of files: {0}", driveAndItsFilesList.Count));

            t.Start(string.Format("We start adding files to the archive file storage structure."));
            // Progress is logged about every sqrt(count) inserts, at least every 1. Example: 10000
            // files gives a chunk of 100, so about 100 log entries.
            var outputChunk = (int)Math.Max(Math.Sqrt(driveAndItsFilesList.Count), 1);
            int currentIndex = 0;
            MemoryUtil.Collect();
            foreach (var handle in driveAndItsFilesList) {
                // Each handle is wrapped on its own, so one unreadable record is logged and
                // skipped without stopping the rest.
                try {
                    EntryRecord entry = EntryRecord.Read(handle);
                    var fileInfo = new ArchivePointer((IFileContainer)entry, handle);
                    filesCache.Insert(fileInfo);
                    // Registers the file's length against its drive. TryDeleteFile and the
                    // writer-shortening path undo this with SpaceChecker.Trim.
                    SpaceChecker.SetLimit(entry.FileInitializer.DriveId, entry.FileHeader.Length);

                    StreamInfo descriptionInfo;
                    ArchiveKey description = entry.FileInitializer.Description;
                    Format.TryGetInfo(description, out descriptionInfo);
                    // Rebuilds the channel info from the file's attributes and this container's
                    // id, keeps the stored name, sets ThinningRule.None, and writes it back into
                    // Format.
                    var fileParameters = new StreamInfo(entry.FileHeader.Attributes, storageContainerId,
                                                        descriptionInfo.Name, ThinningRule.None);

                    Format.StoreRecord(description, fileParameters);

                    currentIndex++;
                    if (currentIndex >= outputChunk) {
                        MemoryUtil.Collect();
                        t.Stop(string.Format("Added the following portion of files in archive structure, files Added: {0}", currentIndex));
                        t.Start(string.Empty);
                        currentIndex = 0;
                    }
                } catch (Exception ex) {
                    ArchiveLogs.ErrorLog.LogException(ex, "Error when adding an archive file in archive structure.");
                }
            }
            // Starts restoring the drive indexes on its own task and returns at once; the steps
            // below do not wait for it.
            DownloadArchiveIndicesIntolRam(threadQueues);

            MemoryUtil.Collect();
            ArchiveLogs.InfoLog.LogInfo(string.Format("All files are added to the storage structure of the archive files.Files Added: {0}", driveAndItsFilesList.Count));
            filesCache.Compact();

            // A read-only container has no background loop, and Stop and Flush also skip their
            // write paths for it.
            if (IsReadOnly)
                return;
            ThreadWrapper.Run(LoopWorkFunc, "StorageContainer");

        }

        /// <summary>
        /// Loads one drive. It applies the drive's channel catalog to Format, plans the drive with
        /// a fresh FolderIndexStore and loader, stores the restorer on the batch, appends the files
        /// to add to the batch's handles, and registers a resolver. Any exception is logged and
        /// leaves the drive without a resolver.
        /// </summary>
        private void LoadRowsDataFromStorage(DriveBatch driveHandlingQueue, IEventListener eventListener)
        {
            try
            {
                MemoryUtil.Collect();
                // Format receives the drive's saved channel catalog before the loader plans the
                // drive's files.
                TryInitializeStorageContainerFolderIndex(driveHandlingQueue.GetDrive(), Format); 

                var folderIndexGenerator = new FolderIndexStore(driveHandlingQueue.GetDrive());
                var archiveLoader = new ArchiveLoader(driveHandlingQueue.GetDrive(), folderIndexGenerator, HandleTable(), eventListener, true);
                List<IntPtr> filesForAdd;
                IndexlessFileRestorer fileRestorer;
                IFrameQueue fileManager = archiveLoader.Plan(eventListener, out filesForAdd, out fileRestorer);
                // DownloadArchiveIndicesIntolRam later calls RestoreFiles on this session when it
                // is not null.
                driveHandlingQueue.SetSession(fileRestorer);
                MemoryUtil.Collect();

                // Start gathers these handles for sorting and insertion once every task has
                // finished.
                driveHandlingQueue.GetHandles().AddRange(filesForAdd);
                fileManager.AddFrameListener(compareController.HandleEvent);

                var driveForDictionary = new FileIndexResolver(driveHandlingQueue.GetDrive(), fileManager, compareController, folderIndexGenerator);
                // Several load tasks can reach this point at the same time, and List is not
                // thread-safe.
                lock (indexDataReadSyncLocker) {
                    indexDataReadedDrives.Add(driveForDictionary);
                }
            } catch (Exception e) {
                ArchiveLogs.ErrorLog.LogException(e, string.Format("An unexpected error when loading the archive from the disk {0}", driveHandlingQueue.GetDrive().Drive().StoragePath));
            } finally {
                MemoryUtil.Collect();
            }
        }

        /// <summary>
        /// The base class stops first. A writable container then flushes open writers before it
        /// releases the drive indexes, and the reserved cache memory is released last.
        /// </summary>
        public override void Stop()
        {
            base.Stop();

            // Read-only containers started no background loop and own no open writers, so only the
            // memory release below applies to them.
            if (!IsReadOnly)
            {
                StopAsyncExecutor();
                StopThread();
            }
            ((IDisposable)cacheReservedMemory).Dispose();
        }



        /// <summary>
        /// Serializes one snapshot of Format per drive and writes it to the catalog file on every
        /// drive. A failure on one drive is logged and the remaining drives are still written.
        /// </summary>
        public override void Flush()
        {
            if (IsReadOnly)
                return;

            foreach (IArchiveStorage drive in Drives)
            {
                // Set before the try so the error log has a value even if Path.Combine throws.
                string indexChannelPath = string.Empty;
                try
                {
                    indexChannelPath = Path.Combine(drive.Drive().StoragePath, ChannelsInfoFileName);
                    SerializedCache dataList = Format.CreateSnapshot();
                    // The buffer is sized exactly from GetSerializedSize before WriteMediaCatalog
                    // fills it from offset 0.
                    var dataBytes = new byte[dataList.GetSerializedSize()];
                    BinarySerializer.WriteMediaCatalog(dataList, dataBytes, 0);
                    FileHelper.WriteAllBytes(indexChannelPath, dataBytes);
                }
                catch (Exception ex)
                {
                    ArchiveLogs.ErrorLog.LogException(ex, string.Format("Could not save an information file about channels on the way {0}", indexChannelPath));
                }
            }
        }

        /// <summary>
        /// Reads the file's state on its drive under a cache chunk, acquires the drive lock, and
        /// returns a reader. On any exception it releases the lock on that drive id, logs the
        /// error, and returns null, so callers must handle null.
        /// </summary>
        public override IArchiveSession OpenSession(ArchivePointer archivedFile)
        {
            try
            {
                IArchiveStream readBufferData;
                // The using statement covers only the single GetFileState call; the chunk is
                // released before the lock is taken.
                using (cacheMemoryAttributesUpdater.Chunk())
                    readBufferData = GetDriveManager(archivedFile).GetStorageDrive().GetFileState((IItemLocation)archivedFile.Container.FileInitializer);
                Settings.AcquireLock(archivedFile.Container.FileInitializer.DriveId);
                return new ArchiveFileReader(readBufferData, archivedFile, this, cacheMemoryAttributesUpdater, HandleTable(), driveManagerDictionary);
            }
            catch (Exception ex)
            {
                Settings.ReleaseLock(archivedFile.Container.FileInitializer.DriveId);
                ArchiveLogs.ErrorLog.LogException(ex, "Could not create an iFileReader.");
                return null;
            }
        }

        /// <summary>
        /// Loads the folder index for the file through its drive's resolver. A non-null result is
        /// registered in the handle table under the file's address and passed to the drive's cached
        /// manager; a null result is returned without either step.
        /// </summary>
        public override ArchiveDirectory GetHandleFor(ArchivePointer pathInDriveForNewFile)
        {
            FileIndexResolver driveManager = GetDriveManager(pathInDriveForNewFile);
            ArchiveDirectory file = driveManager.LoadIndexForFile(pathInDriveForNewFile, cacheMemoryAttributesUpdater);
            if (file != null) {
                HandleTable().Register(pathInDriveForNewFile.Address, file);
                driveManager.GetCachedManager().HandleEvent(pathInDriveForNewFile, file);
            }
            return file;
        }

        /// <summary>
        /// The return value of TryGetInfo is not checked; the ArchiveType of whatever info comes
        /// back is returned.
        /// </summary>
        protected override Point2D GetDeepness(ArchiveKey description)
        {
            StreamInfo info;
            Format.TryGetInfo(description, out info);
            return info.ArchiveType;
        }

        /// <summary>
        /// Rewrites the record with status Reading, keeping its initializer and header, then reads
        /// it again so the pointer queued for indexing carries the updated record. If the drive has
        /// no resolver, only an error is logged.
        /// </summary>
        protected override void SetFileStatusAsReading(ArchivePointer file)
        {
            EntryRecord fileLocation = EntryRecord.Read(file.Address);
            EntryRecord.Write(file.Address, fileLocation.FileInitializer, FileStatuses.Reading, fileLocation.FileHeader);
            fileLocation = EntryRecord.Read(file.Address);
            var driveId = file.Container.FileInitializer.DriveId;
            FileIndexResolver drive;
            if (driveManagerDictionary.TryGetValue(driveId, out drive)) {
                drive.GetArchiveIndexGenerator().Enqueue(new ArchivePointer((IFileContainer)fileLocation, file.Address));
            } else {
                ArchiveLogs.ErrorLog.LogError(string.Format("Not found disk appropriate file DriveID = {0}", driveId));
            }
        }

        /// <summary>
        /// Changes only the status. Space, cache and index are left for TryDeleteFile.
        /// </summary>
        protected override void SetFileStatusAsWaitingDeletion(ArchivePointer file)
        {
            EntryRecord archiveFileDesc = EntryRecord.Read(file.Address);
            EntryRecord.Write(file.Address, archiveFileDesc.FileInitializer, FileStatuses.WaitingDeletion, archiveFileDesc.FileHeader);
        }

        /// <summary>
        /// Duplicate-type files go only to drives flagged DuplicateDrive, and all other files only
        /// to unflagged drives. Among those, drives that pass Settings.HasLock(id, true) are split
        /// by the EmergencyDrive flag, and main drives are tried before emergency ones. Returns
        /// null if neither group yields a file.
        /// </summary>
        protected override FileHolder TryCreateFile(FileContext info)
        {

            var anotherDrivesSatisfy = new Dictionary<Guid, FileIndexResolver>();
            lock (indexDataReadSyncLocker)
            {
                foreach (var item in driveManagerDictionary) {
                    // The file type is read again on every iteration, but it is the same value
                    // each time.
                    ArchiveTypes fileType = info.GetArchiveState().Link.Media.ArchiveType;
                    if ((fileType == ArchiveTypes.Duplicate && item.Value.GetStorageDrive().Drive().DuplicateDrive)
                        || (fileType != ArchiveTypes.Duplicate && !item.Value.GetStorageDrive().Drive().DuplicateDrive)) {
                        anotherDrivesSatisfy.Add(item.Key, item.Value);
                    }
                }
            }

            var main = new List<IArchiveStorage>();
            var emergency = new List<IArchiveStorage>();
            foreach (var datum in anotherDrivesSatisfy) {
                IArchiveStorage drive = datum.Value.GetStorageDrive();
                if (Settings.HasLock(drive.Drive().DriveId, true)) {
                    if (drive.Drive().EmergencyDrive) {
                        emergency.Add(drive);
                    } else {
                        main.Add(drive);
                    }
                }
            }

            FileHolder storageFileDescriptor = TryGetStorageFileDescriptorFromDrives(info, main);
            if (storageFileDescriptor != null) {
                return storageFileDescriptor;
            }
            storageFileDescriptor = TryGetStorageFileDescriptorFromDrives(info, emergency);
            return storageFileDescriptor;
        }

        /// <summary>
        /// Removes a file from its drive, then from the cache and the handle table. Only when the
        /// drive reports the file deleted immediately are the space trimmed and the file dequeued
        /// from the drive's index. Returns false on refusal or exception, and ProcessFiles keeps
        /// such files for another try.
        /// </summary>
        protected override bool TryDeleteFile(ArchivePointer file)
        {
            try {
                IFileContainer container = file.Container;
                var folderIndexInitializer = new FolderLocation(container.FileInitializer.Description, container.FileInitializer.FolderId);
                // Times each step against a threshold of 1500 and logs the steps that exceed it.
                var performance = new SlowOperationLogger(1500);
                performance.Start(string.Empty);
                IPurgeGate folderIndexGenerator = GetFolderIndexGenerator(container.FileInitializer.DriveId);
                performance.Stop("GetFolderIndexGenerator(file.FileInitializer.DriveId)");
                performance.Start(string.Empty);
                folderIndexGenerator.CanDeleteFolder(folderIndexInitializer);
                performance.Stop("folderIndexGenerator.TryDeleteFolderIndex(folderIndexInitializer)");
                performance.Start(string.Empty);
                bool fileDeletedNow;
                // deleted says whether the drive accepted the removal, and fileDeletedNow whether
                // the file is already gone from disk.
                bool deleted = GetDriveManager(file).GetStorageDrive().TryIsFileClosed((IItemLocation)container.FileInitializer, out fileDeletedNow);
                performance.Stop("GetDriveManager(file).StorageDrive.TryDeleteFile(file.FileInitializer, out fileDeletedNow)");
                if (deleted) {
                    performance.Start(string.Empty);
                    filesCache.Remove(file);
                    performance.Stop("_filesCache.DeleteFile(file);");
                    HandleTable().Release(file.Address);
                    if (fileDeletedNow) {
                        SpaceChecker.Trim(container.FileInitializer.DriveId, container.FileHeader.Length);
                        performance.Start(string.Empty);
                        GetDriveManager(file).GetArchiveIndexGenerator().Dequeue(file);
                        performance.Stop("GetDriveManager(file).ArchiveIndexGenerator.DelFileFromIndex(file);");
                    }
                    return true;
                }
                return false;
            } catch (Exception ex) {
                ArchiveLogs.ErrorLog.LogException(ex, "Error deleting a file.");
                return false;
            }
        }

        /// <summary>
        /// Splits the drives round-robin across numberOfStreamsForDownload queues, each drive with
        /// its own empty handle list. Example: 5 drives and 2 streams give queue 0 drives 0, 2 and
        /// 4, and queue 1 drives 1 and 3. With more streams than drives, the extra queues stay
        /// empty and their tasks end at once.
        /// </summary>
        private List<DriveBatch>[] CreateWorkQueue()
        {
            var handleLists = new List<IntPtr>[Drives.Count];
            for (int i = 0; i < handleLists.Length; i++) {
                handleLists[i] = new List<IntPtr>();
            }
            var threadQueues = new List<DriveBatch>[numberOfStreamsForDownload];
            for (int i = 0; i < threadQueues.Length; i++) {
                threadQueues[i] = new List<DriveBatch>();
            }
            for (int i = 0; i < Drives.Count; i++) {
                var batch = new DriveBatch(Drives[i], handleLists[i]);
                int threadIndex = i % numberOfStreamsForDownload;
                threadQueues[threadIndex].Add(batch);
            }
            return threadQueues;
        }

        /// <summary>
        /// Runs RestoreFiles for every batch that has a session, one after another on a single
        /// long-running task. The try covers only creating and starting the task, not the restore
        /// work itself.
        /// </summary>
        private static void DownloadArchiveIndicesIntolRam(List<DriveBatch>[] threadQueues)
        {
            try {
                Task begin = new Task(() => {
                    foreach (var driveInfosOfOneThread in threadQueues) {
                        foreach (var driveInfo in driveInfosOfOneThread) {
                            if (driveInfo.GetSession() != null) {
                                driveInfo.GetSession().RestoreFiles();
                            }
                        }
                    }
                }, TaskCreationOptions.LongRunning);
                begin.Start();
            } catch (Exception ex) {
                ArchiveLogs.ErrorLog.LogWarning(ex, "Error starting to restore archive indexes.");
            }
        }

        /// <summary>
        /// Walks the drives in priority order. For each, it estimates the file size, checks
        /// usability, and on the first unusable drive schedules ReleaseOldFiles for all sorted
        /// drives and re-reads that drive's statistics. The first drive that passes the second
        /// check and creates the file wins; null means none did.
        /// </summary>
        private FileHolder TryGetStorageFileDescriptorFromDrives(FileContext info, List<IArchiveStorage> anotherDrivesSatisfy)
        {
            var performance = new SlowOperationLogger(1500);
            performance.Start(string.Empty);
            List<IArchiveStorage> sortedByPriorityStorageDrives = GetSortedDrivesByPriorityToCreateFile(anotherDrivesSatisfy, info).ToList();
            performance.Stop("StorageContainerUtils.GetSortedDrivesByPriorityToCreateFile");

            // Ensures cleanup is scheduled at most once per call, however many drives are short of
            // space.
            bool fileDeleterForAllDrivesWasExecutedAtLeastOnce = false;
            foreach (IArchiveStorage storageDrive in sortedByPriorityStorageDrives) {
                long fileLength = fileSizeCalculator.CalculateSize(info, storageDrive);
                var fileCreateInfoWithSize = new WriteContext(info, fileLength);
                TimedFlag localizedDriveStatistics = SpaceChecker.CreateReader(storageDrive, fileLength);

                // The two checks pass false and true as the second argument to IsArchiveUsable, so
                // a drive can fail the first check and still pass the second.
                if (!DriveDistributor.IsArchiveUsable(localizedDriveStatistics, false)) {
                    _ = driveManagerDictionary[storageDrive.Drive().DriveId];
                    if (!fileDeleterForAllDrivesWasExecutedAtLeastOnce) {
                        fileDeleteAsyncExecutor.ExecuteAsync(() => ReleaseOldFiles(sortedByPriorityStorageDrives, fileLength));
                        localizedDriveStatistics = SpaceChecker.CreateReader(storageDrive, fileLength);
                        fileDeleterForAllDrivesWasExecutedAtLeastOnce = true;
                    }
                }
                if (DriveDistributor.IsArchiveUsable(localizedDriveStatistics, true)) {
                    performance.Start(string.Empty);
                    FileHolder storageFileDescriptor = TryCreateFileOnDrive(fileCreateInfoWithSize, storageDrive.Drive());
                    performance.Stop("TryCreateFileOnDrive");
                    if (storageFileDescriptor != null) {
                        return storageFileDescriptor;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Ranks the candidate drives. Step 1 finds each drive's earliest date and the minimum
        /// across drives. Step 2 sends a drive to the later group when it is not actively recording
        /// and its date exceeds the minimum by more than minimumTimeForAddingToAuxiliaryDrive
        /// minutes. Example: minimum 10:00, drive 11:30, threshold 60 gives 90 &gt; 60, so later.
        /// Steps 3 and 4 order each group with BuildDriveWritePlan; main drives come first.
        /// </summary>
        private IEnumerable<IArchiveStorage> GetSortedDrivesByPriorityToCreateFile(List<IArchiveStorage> anotherDrivesSatisfy, FileContext info)
        {
            var performance = new SlowOperationLogger(1500);
            performance.Start(string.Empty);
            DateTime minimumTimeInChannelFileLastDate = DateTime.MinValue;
            var storageDriveToTimeInChannel = new Dictionary<IArchiveStorage, DateTime>();
            foreach (var storageDrive in anotherDrivesSatisfy) {
                DateTime timeInChannelFileLastDate = DriveDistributor.GetEarliestDate(storageDrive.Drive().DriveId, Repository(), externalArchiveFreeSpaceCleaner);
                // MinValue serves as "not set yet", so the first drive always initializes the
                // minimum.
                if (minimumTimeInChannelFileLastDate == DateTime.MinValue || timeInChannelFileLastDate < minimumTimeInChannelFileLastDate) {
                    minimumTimeInChannelFileLastDate = timeInChannelFileLastDate;
                }
                DriveSizeTracker.SetModified(storageDrive.Drive().DriveId, timeInChannelFileLastDate);
                storageDriveToTimeInChannel[storageDrive] = timeInChannelFileLastDate;
            }
            performance.Stop("Sorting Drives Step 1");

            var mainStorage = new List<IArchiveStorage>();
            var emergencyStorage = new List<IArchiveStorage>();
            performance.Start(string.Empty);
            foreach (var storageDrive in anotherDrivesSatisfy) {
                long fileLength = fileSizeCalculator.CalculateSize(info, storageDrive);
                TimedFlag recording = SpaceChecker.CreateReader(storageDrive, fileLength);
                bool willWriteToEmergency;
                // An active recording with a positive timestamp always keeps a drive in the main
                // group, whatever its date.
                if (recording.IsActive && recording.Timestamp > 0) {
                    willWriteToEmergency = false;
                } else {
                    willWriteToEmergency = (storageDriveToTimeInChannel[storageDrive] - minimumTimeInChannelFileLastDate).TotalMinutes > minimumTimeForAddingToAuxiliaryDrive;
                }
                if (willWriteToEmergency) {
                    emergencyStorage.Add(storageDrive);
                    // This grouping is separate from the EmergencyDrive flag used in
                    // TryCreateFile; it comes only from the time comparison.
                    DriveSizeTracker.MarkDeleted(storageDrive.Drive().DriveId);
                } else {
                    mainStorage.Add(storageDrive);
                }
            }
            performance.Stop("Sorting Drives Step 2");

            performance.Start(string.Empty);
            if (TimeHelper.TimeElapsedFromNow(ref lastWeightRegenerationTick, 600000d)) {
                FileIndex.Commit();
            }
            IEnumerable<IArchiveStorage> sortedMainStorage = DriveDistributor.BuildDriveWritePlan(mainStorage, DriveWriters, FileIndex);
            performance.Stop("Sorting Drives Step 3");

            performance.Start(string.Empty);
            IEnumerable<IArchiveStorage> sortedEmergencyStorage = DriveDistributor.BuildDriveWritePlan(emergencyStorage, DriveWriters, FileIndex);
            performance.Stop("Sorting Drives Step 4");
            var sortedDrives = new List<IArchiveStorage>();
            sortedDrives.AddRange(sortedMainStorage);
            sortedDrives.AddRange(sortedEmergencyStorage);
            return sortedDrives;
        }

        /// <summary>
        /// Tries up to three contexts on one drive: the original, a copy with its second argument
        /// set to null, and a copy marked read-only. Each attempt creates an entry in the current
        /// folder and opens a writer for it. A failed attempt releases its record and handle before
        /// the next one. Returns null after three failures or on an exception.
        /// </summary>
        private FileHolder TryCreateFileOnDrive(WriteContext fileCreateInfoWithSize, StorageDriveInfo driveForWriting)
        {
            var ret = new FileHolder();
            try {
                FileContext fileCreateInfo = fileCreateInfoWithSize.GetContext();
                ArchiveKey arhv = fileCreateInfoWithSize.GetContext().GetArchiveState().Link;
                var remainingSizeExceptionCaseArchive = new[] {
                    fileCreateInfoWithSize, new WriteContext(
                        new FileContext(fileCreateInfo.GetArchiveState(), null, fileCreateInfo.GetIndexOptions(),
                                        fileCreateInfo.IsReadOnly()),
                        fileCreateInfoWithSize.GetFileLength()),
                    new WriteContext(
                        new FileContext(fileCreateInfo.GetArchiveState(), null, fileCreateInfo.GetIndexOptions(),
                                        true), fileCreateInfoWithSize.GetFileLength())
                };

                foreach (var fileCreateInfo1 in remainingSizeExceptionCaseArchive) {
                    GuidRotator storageDriveFolderParameterIfAnyRetreive = TryGetStorageDriveFolderParametersId(driveForWriting.DriveId, arhv);
                    // The folder id before the increment is kept so a change of folder can be
                    // detected after the file is added.
                    Guid folderiId = storageDriveFolderParameterIfAnyRetreive.Peek();

                    ret.Result = ArchiveFileFactory.CreateFileEntry(fileCreateInfo1, driveForWriting, storageDriveFolderParameterIfAnyRetreive, HandleTable());
                    
                    var performance = new SlowOperationLogger(1500);
                    performance.Start(string.Empty);
                    if (TryCreateCompiledFile(ret.Result, out ret.Header)) {
                        performance.Stop("TryCreateCompiledFile");
                        performance.Start(string.Empty);
                        // Advances the folder rotator. If that moves to a new folder id, the
                        // previous folder is passed to CanArchiveFile.
                        storageDriveFolderParameterIfAnyRetreive.Increment();
                        SpaceChecker.SetLimit(driveForWriting.DriveId, ret.Result.Container.FileHeader.Length);
                        Guid folderIndexIdAfterAdd = storageDriveFolderParameterIfAnyRetreive.Peek();
                        if (!folderiId.Equals(folderIndexIdAfterAdd)) {
                            IPurgeGate folderIndexGenerator = GetFolderIndexGenerator(driveForWriting.DriveId);
                            var folderIndexInitializer = new FolderLocation(arhv, folderiId);
                            folderIndexGenerator.CanArchiveFile(folderIndexInitializer);
                        }
                        performance.Stop("TryCreateFileOnDrive actions after compiled file");
                        return ret;
                    }
                    // Both the entry record and the handle-table slot are freed, so a failed
                    // attempt leaves neither behind.
                    EntryRecord.Release(ret.Result.Address);
                    HandleTable().Release(ret.Result.Address);
                }
            } catch (Exception e) {
                ArchiveLogs.ErrorLog.LogException(e, string.Format("Error when creating a file on the selected disk {0}", driveForWriting.StoragePath));
            }
            return null;
        }

        /// <summary>
        /// Throws KeyNotFoundException for a drive without a resolver.
        /// </summary>
        private GuidRotator TryGetStorageDriveFolderParametersId(Guid driveId, ArchiveKey descriptionInfo)
        {
            return driveManagerDictionary[driveId].GetFileStats(descriptionInfo);
        }

        /// <summary>
        /// Opens a write stream sized to the header length and wraps it in a StreamMediaWriter that
        /// shares cacheReservedMemory. Any exception yields false with a null result.
        /// </summary>
        private bool TryCreateCompiledFile(ArchivePointer compiledFile, out IFrameEnumerator result)
        {
            result = null;
            try {
                IArchiveWriter writer = GetDriveManager(compiledFile).GetStorageDrive().OpenWriteStream((IItemLocation)compiledFile.Container.FileInitializer, compiledFile.Container.FileHeader.Length, false);
                StreamInfo arhv;
                Format.TryGetInfo(compiledFile.Container.FileInitializer.Description, out arhv);
                result = new StreamMediaWriter(compiledFile, writer, cacheReservedMemory, HandleTable());
            } catch (Exception ex) {
                ArchiveLogs.ErrorLog.LogException(ex, "Error when creating a file.");
                return false;
            }
            return true;
        }

        /// <summary>
        /// The flag ends LoopWorkFunc at its next check, after its 500 ms sleep and current work.
        /// Each resolver then gets 60000 to release its indexes.
        /// </summary>
        private void StopThread()
        {
            needStopComparator = true;
            foreach (FileIndexResolver driveManager in driveManagerDictionary.Values) {
                driveManager.ReleaseIndexes(60000);
            }
        }

        /// <summary>
        /// Each synchronizer is marked under its LockObject, its pending writer is closed and
        /// shortened, and a record still in WritingAndReading is set to Reading. An exception on
        /// one entry is logged and the others are still handled.
        /// </summary>
        private void StopAsyncExecutor()
        {
            using (IEnumerator<KeyValuePair<ArchiveKey, WriteSynchronizer>> enumerator = WriteSynchronizers.GetEnumerator()) {
                while (enumerator.MoveNext()) {
                    var i = enumerator.Current;
                    try {
                        ArchiveKey key = i.Key;
                        WriteSynchronizer manager = i.Value;
                        lock (manager.LockObject) {
                            manager.IsMarked = true;
                            ArchivePointer desc = Repository().GetItem(key);
                            if (manager.FileWriter != null) { // if unprocessed file left - save it
                                ProcessFileForBackgroundWriterUnderLock(manager);
                            }
                            if (desc != null) {
                                if (EntryRecord.Read(desc.Address).GetStatus() == FileStatuses.WritingAndReading) {
                                    SetFileStatusAsReading(desc);
                                }
                            }
                        }
                    } catch (Exception ex) {
                        ArchiveLogs.ErrorLog.LogException(ex, "Error closing and shortening files when unloading the archive.");
                    }
                }
            }
        }

        private FileIndexResolver GetDriveManager(ArchivePointer file)
        {
            return driveManagerDictionary[file.Container.FileInitializer.DriveId];
        }

        /// <summary>
        /// StopAsyncExecutor calls this while holding manager.LockObject. The bytes written are
        /// trimmed from the drive's space, the status is set to Reading, and the size is adjusted
        /// by the negative count. The finally block disposes and clears the writer even on failure,
        /// so a later call returns at the null check.
        /// </summary>
        private void ProcessFileForBackgroundWriterUnderLock(WriteSynchronizer manager)
        {
            if (manager.FileWriter == null) {
                return;
            }
            try {
                long countOfWrittenBytes; // if for some reason fileWriter opened - close and shorten it
                manager.FileWriter.GetPosition(out countOfWrittenBytes);
                SpaceChecker.Trim(manager.FileWriter.Current().Container.FileInitializer.DriveId, countOfWrittenBytes);
                SetFileStatusAsReading(manager.FileWriter.Current());
                Repository().SetSize(manager.FileWriter.Current(), -countOfWrittenBytes);
            } catch (Exception ex) {
                ArchiveLogs.ErrorLog.LogException(ex, "Error shortening and closing the file.");
            } finally {
                manager.FileWriter.Dispose();
                manager.FileWriter = null;
            }
        }

        /// <summary>
        /// Polls every 500 ms. Every 2000 it applies the notifier to the synchronizers; every 60000
        /// it runs the retention check and then deletion; every 120000 it may write statistics.
        /// fileDescriptorList lives across passes to hold files whose deletion failed. An exception
        /// ends the loop for good, since the catch sits outside the while.
        /// </summary>
        private void LoopWorkFunc(ThreadArgs args)
        {
            try {
                var currentTimeLoop = Environment.TickCount;
                var checkFileCompressLoopTimeForAkc = Environment.TickCount;
                var fileDescriptorList = new List<ArchivePointer>();
                var currentTimeLoopTimeForAllFiles = Environment.TickCount;
                ArchiveKeys.ActivityLogger statisticCounterPendingFiles = LogManager.GetCounter("!!!ArchCounters_Drives");
                while (args.IsNotCanceled && !needStopComparator) {
                    if (TimeHelper.TimeElapsedFromNow(ref currentTimeLoop, 2000d)) {
                        stateNotifier.Apply(WriteSynchronizers);
                    }
                    if (TimeHelper.TimeElapsedFromNow(ref checkFileCompressLoopTimeForAkc, 60000d)) {
                        ProcessChanelTime();
                        ProcessFiles(fileDescriptorList);
                    }
                    WritePendingFilesStatistic(ref currentTimeLoopTimeForAllFiles, statisticCounterPendingFiles);
                    Thread.Sleep(500);
                }
            } catch (Exception ex) {
                ArchiveLogs.ErrorLog.LogException(ex, "Bug in work.");
            }
        }

        /// <summary>
        /// Runs only when its interval has passed and statistics are enabled, writing one line per
        /// drive writer with the GetPriority value labelled pending.
        /// </summary>
        private void WritePendingFilesStatistic(ref int lastStatisticTick, ArchiveKeys.ActivityLogger statisticCounterPendingFiles)
        {
            if (TimeHelper.TimeElapsedFromNow(ref lastStatisticTick, 120000d) && LogManager.IsStatisticsEnabled()) {
                var pendingFiles = new StringBuilder();
                foreach (IArchiveDescriptor storageDrive in DriveWriters) {
                    pendingFiles.AppendFormat("drive = {0} pending = {1}{2}", storageDrive.ArchiveId, storageDrive.GetPriority(), Environment.NewLine);
                }
                statisticCounterPendingFiles.SetValue(pendingFiles.ToString());
            }
        }

        /// <summary>
        /// Adds the files due for deletion by maximum depth to the retry list, marks each as
        /// WaitingDeletion if needed, and tries to delete it. Only the files that failed are kept
        /// for the next pass.
        /// </summary>
        private void ProcessFiles(List<ArchivePointer> fileDescriptorList)
        {
            List<ArchivePointer> forDeleteByMaxDeepness = filesCache.GetFilesForDeleteByMaxDeepness();
            fileDescriptorList.AddRange(forDeleteByMaxDeepness);
            var secondCompileFiles = new List<ArchivePointer>();
            foreach (ArchivePointer file in fileDescriptorList) {
                if (EntryRecord.Read(file.Address).GetStatus() != FileStatuses.WaitingDeletion) {
                    SetFileStatusAsWaitingDeletion(file);
                }
                if (!TryDeleteFile(file)) {
                    secondCompileFiles.Add(file);
                }
            }
            fileDescriptorList.Clear();
            fileDescriptorList.AddRange(secondCompileFiles);
        }

        /// <summary>
        /// Threshold example: channel depths of 7 and 30 give 30. If the oldest file is 31 days
        /// old, 31 &gt;= 30, so SetSpeed(30) is called. A threshold of zero or below skips the
        /// step.
        /// </summary>
        private void ProcessChanelTime()
        {
            double directoryToNull = GetDeadlineFromDirectory();
            if (Point2D.IsNonPositive(directoryToNull)) {
                return;
            }
            if (GetDirectoryWithAllFilesOrAfterDays() >= directoryToNull) {
                GetRetentionManager().SetSpeed(directoryToNull);
            }
        }

        /// <summary>
        /// A missing file means nothing to apply. A file that fails to read or apply is logged and
        /// deleted, so the next start does not trip over it again; Flush writes a new one.
        /// </summary>
        private static void TryInitializeStorageContainerFolderIndex(IArchiveStorage drive, IRecordIndex recordIndex)
        {
            string indexChannelPath = string.Empty;
            try {
                indexChannelPath = Path.Combine(drive.Drive().StoragePath, ChannelsInfoFileName);
                if (!FileHelper.FileExists(indexChannelPath)) {
                    return;
                }
                SerializedCache snapshot;
                BinarySerializer.ReadMediaCatalog(FileHelper.ReadAllBytes(indexChannelPath), 0, out snapshot);
                recordIndex.ApplySnapshot(snapshot);
            } catch (Exception ex) {
                ArchiveLogs.ErrorLog.LogException(ex, string.Format("Could not read the information file about the channels on the way {0}.Delete a broken file", indexChannelPath));
                FileHelper.DeleteFile(indexChannelPath);
            }
        }

        /// <summary>
        /// Returns the largest depth Y over all channels. Any channel with Y zero or below returns
        /// 0 at once, as does an empty repository, and either disables ProcessChanelTime.
        /// </summary>
        private double GetDeadlineFromDirectory()
        {
            double retThreshold = 0;
            foreach (ArchiveRange path in Repository().Enumerate()) {
                ArchiveCommon.ArchiveKey driveKey = path.Key;
                var description = new ArchiveKey(driveKey, path.Media);
                Point2D deepness = GetDeepness(description);
                if (Point2D.IsNonPositive(deepness.Y)) {
                    return 0;
                }
                retThreshold = Math.Max(retThreshold, deepness.Y);
            }
            return retThreshold;
        }

        /// <summary>
        /// Takes the larger of the age of the oldest first file, in days, and the largest
        /// MaxTimeInChannel.
        /// </summary>
        private double GetDirectoryWithAllFilesOrAfterDays()
        {
            double val1 = GetTemsWithOldestFile();
            double val2 = GetValueMatchTimeInDrive();

            return Math.Max(val1, val2);
        }

        private double GetValueMatchTimeInDrive()
        {
            double retVal = 0;
            foreach (ArchiveRange pair in Repository().Enumerate()) {
                retVal = Math.Max(retVal, pair.MaxTimeInChannel);
            }
            return retVal;
        }

        /// <summary>
        /// Drives for which the retention manager has no timestamp are skipped; with none, the
        /// result stays 0.
        /// </summary>
        private double GetTemsWithOldestFile()
        {
            double retVal = 0;
            foreach (var pair in driveManagerDictionary) {
                Guid driveId = pair.Key;
                DateTime firstFileDateTimeInStorageDrive;
                if (GetRetentionManager().TryGetTimestamp(driveId, out firstFileDateTimeInStorageDrive)) {
                    retVal = Math.Max(retVal, (DateTime.UtcNow - firstFileDateTimeInStorageDrive).TotalDays);
                }
            }
            return retVal;
        }
    }
}
