/*
 * Runs a local media archive: it builds the storage drives and container catalog, scans existing
 * archive files on logical disks, queues channel events, and serves frame reads and searches. Use
 * the startup methods in this order: StartArchiving, then AddArchive and AddChannel, then
 * StartDatabaseWriter, ProcessArchiveDisk and finally StartWorker. The worker loop relies on
 * _catalog and _search already being set. The dedicated worker thread drains _eventsQueue, writes
 * logical drive configs, flushes idle files and updates the data cutoff, and it saves what is
 * still queued once a stop is requested. Reads walk frame positions through their Next/Previous
 * links across database files known to DataManager. Link searches ask the search coordinator first
 * and fall back to scanning file headers. The three error flags are shared state guarded by
 * lock(this).
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace ArchiveStorage {
	public class ArchiveManager : ArchiveCommon.IArchiveService, ArchiveCommon.IStorageDriveStatus, ArchiveCommon.IArchiveTaskFactory, ArchiveCommon.IArchiveEventSink {
		private readonly ArchiveCommon.IArchiveQuery _statistics;

		private ContainerCatalog _catalog;
		private IRecordIndex _recordIndex;
		private Gardalor.Archiving.ArchiveServerInfo _serverInfo;

		/// <summary>
		/// Stamped with Environment.TickCount on every pass of the worker loop; it is volatile so
		/// other threads can read how recently the loop ran.
		/// </summary>
		public volatile int LastActivityTick;
		/// <summary>
		/// The error flags are tri-state: true or false is set by the save-error callbacks and the
		/// database poll, and null is written when the worker loop shuts down.
		/// </summary>
		private bool? _errorInFramesSaving;
		/// <summary>
		/// Tick of the last accepted change to _errorInFramesSaving; ShouldUpdateFramesError uses
		/// it to hold a non-true value back for 30 s.
		/// </summary>
		private int _framesErrorTick;
		private bool? _errorInDbSaving;
		private bool? _errorInAllDrivesCorrupted;

		/// <summary>
		/// Shared with the drive occupancy monitors, the space tracker, every ArchiveFileManager
		/// and the search coordinator, so all of them see the same drive and file registry.
		/// </summary>
		public ArchiveManager2 DataManager;
		/// <summary>
		/// Keyed by archive id and filled only by AddArchive; replication cleanup and file
		/// registration look up LocalArchiveId here.
		/// </summary>
		public Dictionary<Guid, ArchiveFileManager> Archives;

		private SearchCoordinator _search;
		private System.Threading.Thread _thread;
		/// <summary>
		/// Volatile flag polled by RunArchiveLoop each iteration; setting it only asks the loop to
		/// finish its current pass, drain events and close down.
		/// </summary>
		private volatile bool _stopRequested;

		public Gardalor.Archiving.ArchiveConfig Config;

		public volatile bool IsActive;
		private DriveSpaceTracker _spaceTracker;
		private readonly ArchiveCommon.ArchiveCursor _archiveQueue;
		private readonly ArchiveCommon.ArchiveSettings _archiveSettings;
		private readonly ArchiveCommon.FrameDecodingService _frameDecodingService;
		private readonly Gardalor.Config.ICommonConfigReader _commonConfigReader;
		/// <summary>
		/// Interval stamp for FlushArchives, reset through CheckAndResetInterval so unforced
		/// flushes run at most every 60.5 s.
		/// </summary>
		private int _lastFlushTick;
		/// <summary>
		/// Consecutive-error counters: each kind of error resets the other counter, and the third
		/// in a row raises the frames-saving flag.
		/// </summary>
		private int _frameErrorCount;
		private int _channelErrorCount;
		/// <summary>
		/// Both start false and are computed once at the top of RunArchiveLoop. Frames are dropped
		/// by OnFrameSaved while _archiveDrivesAvailable is false, and events are skipped while
		/// _databaseDrivesAvailable is false.
		/// </summary>
		private bool _archiveDrivesAvailable;
		private bool _databaseDrivesAvailable;
		/// <summary>
		/// Set by StartArchiving when any enabled drive is marked duplicate; SaveEvent then also
		/// writes each event under StructuredTextData.
		/// </summary>
		private bool _hasDuplicateDrive;
		private readonly ArchiveSpeedMeter _speedMeter = new ArchiveSpeedMeter();
		private readonly object _serverInfoLock = new object();
		/// <summary>
		/// Filled by OnNewChannelEvent and AddEvent on caller threads and consumed only by the
		/// worker thread.
		/// </summary>
		private readonly BlockingFrameQueue<ArchiveCommon.EventQueueItem> _eventsQueue = new BlockingFrameQueue<ArchiveCommon.EventQueueItem>();
		/// <summary>
		/// When false, link lookups read db file headers instead of querying the search
		/// coordinator.
		/// </summary>
		private readonly bool _useDatabase = true;
		/// <summary>
		/// Assumed playback frame rate for frame skipping: at speed 4 the target gap between shown
		/// frames is 1000 / 30 * 4 ≈ 133.3 ms.
		/// </summary>
		private static double _frameRate = 30D;
		public volatile int RetentionDays = 3650;

		/// <summary>
		/// Status log that the worker loop and SaveFrame update with working, saved and stopped
		/// messages.
		/// </summary>
		private readonly ArchiveCommon.MonitoringLog _statusLog = new ArchiveCommon.MonitoringLog("Status_Archive", 120000, false);
		private readonly Guid _subscriberId = Guid.NewGuid();
		/// <summary>
		/// Start of the 30.1 s interval after which the loop queues another asynchronous write of
		/// logical drive configs.
		/// </summary>
		private int _lastConfigWriteTick = Environment.TickCount;
		/// <summary>
		/// Fixed id of the local archive; it is the key used for Archives and for every DataManager
		/// and search lookup in this class.
		/// </summary>
		public static Guid LocalArchiveId = new Guid("56D63197-2F88-4ce0-8CB3-C18310A11BCB");
		public static int Revision = 0;
		private readonly ArchiveCommon.ArchiveCounters _counters = new ArchiveCommon.ArchiveCounters();
		/// <summary>
		/// Only frameDecodingService and commonConfigReader are checked for null. Archives starts
		/// empty, and nothing can be read or written until StartArchiving builds the catalog.
		/// </summary>
		public ArchiveManager(Gardalor.Archiving.ArchiveConfig config, bool useDatabase, ArchiveCommon.ArchiveSettings archiveSettings, ArchiveCommon.FrameDecodingService frameDecodingService, Gardalor.Config.ICommonConfigReader commonConfigReader) {
			if(frameDecodingService == null) {
				throw new ArgumentNullException("frameDecodingService");
			}
			if(commonConfigReader == null) {
				throw new ArgumentNullException("commonConfigReader");
			}
			DataManager = new ArchiveManager2(archiveSettings);
			_statistics = new ArchiveServiceAdapter(this);

			Config = config;
			_useDatabase = useDatabase;
			_archiveSettings = archiveSettings;
			_frameDecodingService = frameDecodingService;
			_commonConfigReader = commonConfigReader;
			Archives = new Dictionary<Guid, ArchiveFileManager>();
			_archiveQueue = ArchiveQueueSizing.CreateArchiveQueue(config);
			// Subscribes to events from all channels (CreateAll) under _subscriberId, but only
			// when the time source is available. OnNewChannelEvent then does the filtering.
			if(ArchiveCommon.ArchiveTimeSourceProvider.IsAvailable()) {
				ArchiveCommon.ArchiveTimeSourceProvider.GetCore().SubscribeEvents(_subscriberId, new Gardalor.RealTimeFrameProviding.SystemEventsSubscriber(Gardalor.SelectedItems<Guid>.CreateAll(), OnNewChannelEvent));
			}
		}

		/// <summary>
		/// Called on the publisher's thread. It queues only event types found in the configured
		/// descriptions whose save mode is not None, and SaveEvent repeats the same check when the
		/// event is saved.
		/// </summary>
		private void OnNewChannelEvent(object sender, Gardalor.RealTimeFrameProviding.NewChannelEventEventArgs e) {
			if(ArchiveCommon.ConfigHub.GetInstance().EventDescriptions.TryGetValue(e.ChEvent.RawEvent.GetType().GUID, out var eventDescription) && eventDescription.SaveMode != Gardalor.RealTimeFrameProviding.EventSaveMode.None) {
				_eventsQueue.Enqueue(new ArchiveCommon.EventQueueItem(e.ChEvent));
			}
		}

		~ArchiveManager() {
			if(_search != null) {
				_search.Stop();
			}
			_stopRequested = true;
			if(ArchiveCommon.ArchiveTimeSourceProvider.IsAvailable()) {
				ArchiveCommon.ArchiveTimeSourceProvider.GetCore().UnsubscribeEvents(_subscriberId);
			}
		}

		public ArchiveCommon.IArchiveQuery Statistics() {
			return _statistics;
		}

		/// <summary>
		/// Builds the whole write path: the space tracker, one HddArchiveDrive per usable drive,
		/// the shared caches, block list and allocator, and one StorageContainer wrapped in a
		/// ContainerCatalog that is then opened. _recordIndex is replaced on every call, so
		/// channels must be added through AddChannel after this runs.
		/// </summary>
		public void StartArchiving(Gardalor.Archiving.ArchiveConfig config, List<Gardalor.Config.ArchiveDriveSettings> drives, IItemSizeProvider sizeProvider, long defaultFileSize, bool readOnly = false, bool skipStartCheck = false) {
			// A size of 0 MB means use defaultFileSize; otherwise the megabytes are converted to
			// bytes in long arithmetic.
			long fileSize = config.ArchiveFileSizeInMb == 0 ? defaultFileSize : config.ArchiveFileSizeInMb * 1024L * 1024L;
			// Clamped to the range 1 MiB to 2 GiB: for example 3000 MB gives 3,145,728,000 bytes,
			// which becomes 2,147,483,648.
			fileSize = Math.Max(1024L * 1024L, Math.Min(2048L * 1024L * 1024L, fileSize));
			// Zero in the config means 10 frames.
			int sequentialFrames = config.SequentialWriteFramesCount == 0 ? 10 : config.SequentialWriteFramesCount;
			DateTime? startTime = config.NewArchiveStartTime;
			// With no configured start time the tracker starts from the current UTC time; its
			// state is refreshed before it is handed to the container as the timestamp registry.
			_spaceTracker = new DriveSpaceTracker(startTime ?? DateTime.UtcNow, DataManager, readOnly, skipStartCheck);
			_spaceTracker.RefreshState();
			_recordIndex = new StreamInfoStore();
			List<IArchiveContext> contexts = new List<IArchiveContext>();
			List<IArchiveStorage> storages = new List<IArchiveStorage>();
			_hasDuplicateDrive = false;
			int writeBufferSize = config.ArchiveWriteBufferInBytes;
			ArchiveLogs.InfoLog.Info($"Archive files write buffer size on drives {writeBufferSize} in bytes");
			WriteBufferSizer bufferSizer = new WriteBufferSizer(writeBufferSize);
			// Drives that are disabled, not in Normal status or have an empty id are skipped, so
			// storages may end up empty.
			foreach(Gardalor.Config.ArchiveDriveSettings drive in drives) {
				if(!drive.EnableArchiveOnDrive || drive.DriveStatus != Gardalor.Config.ArchiveDriveStatus.Normal || drive.DriveId == Guid.Empty) {
					continue;
				}
				// Both limits have a floor of 1000 MB: a MinFreeSpace of 500 becomes 1000, which
				// is 1,048,576,000 bytes below.
				int minFreeSpaceMb = drive.MinFreeSpace;
				if(minFreeSpaceMb < 1000) {
					minFreeSpaceMb = 1000;
				}
				int maxArchiveSizeMb = drive.MaxArchiveSize;
				if(maxArchiveSizeMb < 1000) {
					maxArchiveSizeMb = 1000;
				}
				DriveOccupancyMonitor occupancyMonitor = new DriveOccupancyMonitor(drive.DriveId, DataManager);
				// The media path is DriveName/Path/MediaFolder, and every size passed here is in
				// bytes.
				Gardalor.NewArchive.StorageDriveInfo driveInfo = new Gardalor.NewArchive.StorageDriveInfo(drive.DriveId, Path.Combine(drive.DriveName, drive.Path, ArchiveFileManager.MediaFolder), 1024L * 1024L * minFreeSpaceMb, 1024L * 1024L * maxArchiveSizeMb, fileSize, drive.EmergencyDrive, drive.DuplicateDrive, sequentialFrames);
				// The write buffer size is resolved per drive name from the configured
				// ArchiveWriteBufferInBytes.
				int driveBufferSize = bufferSizer.ResolveBufferSize(drive.DriveName);
				storages.Add(new HddArchiveDrive(driveInfo, occupancyMonitor, _archiveSettings, driveBufferSize, readOnly));
				if(drive.DuplicateDrive) {
					_hasDuplicateDrive = true;
				}
			}
			// The speed meter is given the same drive list, so write statistics cover exactly the
			// drives built here.
			_speedMeter.SetDrives(storages);
			SlowOperationLogger.DefaultThresholdMs = Config.DelayLogTimeoutMs;
			IHandleTable bufferCache = new NativeBufferCache();
			IItemLockManager blockList = new DriveBlockList(storages, readOnly);
			IArchiveRepository fileCache = new FileCache(_recordIndex, blockList, bufferCache, sizeProvider);
			IArchiveReaderFactory allocator = new SpaceAllocator(storages);
			ArchiveCallbacks callbacks = new ArchiveCallbacks(OnFrameSaveError, OnChannelSaveError);
			ITimestampRegistry timestamps = _spaceTracker;
			Gardalor.Archiving.SemaphoreOptions semaphoreOptions = config.SemaphoreOptions;
			// Each delete portion is 16 files times the portion count, which defaults to 2: with
			// 256 MiB files that is 256 MiB * 16 * 2 = 8 GiB.
			long deletePortionSize = fileSize * 16L * (config.DeletePortionFilesCount == 0 ? 2 : config.DeletePortionFilesCount);
			// A MaxReadCount of exactly 1000 is replaced by an enabled semaphore allowing 5
			// readers with a 300000 ms timeout; any other value is used as configured.
			if(semaphoreOptions.MaxReadCount == 1000) {
				semaphoreOptions = new Gardalor.Archiving.SemaphoreOptions { Enable = true, MaxReadCount = 5, TimeOutMs = 300000 };
			}
			// A tail fragmentation within 1e-6 of zero is treated as unset and becomes 30 minutes.
			double tailFragmentation = Math.Abs(config.TailFragmentationInMinutes) < 1e-6 ? 30D : config.TailFragmentationInMinutes;
			// Zero means one load task per storage drive, and the result is raised to at least 1
			// so an empty drive list still gets one task.
			int parallelTasks = config.MaxParallelTaskForLoadArchive == 0 ? storages.Count : config.MaxParallelTaskForLoadArchive;
			parallelTasks = Math.Max(1, parallelTasks);
			StorageContainer container = new StorageContainer(config.ArchiveId, deletePortionSize, tailFragmentation, storages, timestamps, _recordIndex, fileCache, blockList, allocator, _speedMeter, bufferCache, _commonConfigReader, semaphoreOptions, callbacks, config.FileLinksCacheSizeMb, parallelTasks, readOnly);
			contexts.Add(container);
			// The catalog holds this single container, and Open must succeed before the worker
			// loop and readers use _catalog.
			_catalog = new ContainerCatalog(_recordIndex, contexts);
			_catalog.Open();
		}

		/// <summary>
		/// The error getters and setters all lock on this instance, so a reader never sees a
		/// half-updated flag.
		/// </summary>
		public bool? IsErrorInFramesSaving() {
			lock(this) {
				return _errorInFramesSaving;
			}
		}

		/// <summary>
		/// A true value is always stored. False or null is stored only if 30 s have passed since
		/// the last accepted change. For example, true at t and false at t+10 s leaves true; false
		/// at t+31 s clears it.
		/// </summary>
		private void SetErrorInFramesSaving(bool? value) {
			lock(this) {
				if(!ShouldUpdateFramesError(value)) {
					return;
				}
				_errorInFramesSaving = value;
				_framesErrorTick = Environment.TickCount;
			}
		}

		public bool? IsErrorInDbSaving() {
			lock(this) {
				return _errorInDbSaving;
			}
		}

		public void SetErrorInDbSaving(bool? value) {
			lock(this) {
				_errorInDbSaving = value;
			}
		}

		public bool? IsErrorInAllDrivesCorrupted() {
			lock(this) {
				return _errorInAllDrivesCorrupted;
			}
		}

		public void SetErrorInAllDrivesCorrupted(bool? value) {
			lock(this) {
				_errorInAllDrivesCorrupted = value;
			}
		}

		/// <summary>
		/// For each logical drive, this finds the system drive with the same root and picks a
		/// maximum archive file size from the free gigabytes. Any exception aborts the whole pass
		/// and is only logged.
		/// </summary>
		public void ApplyDiskLimits() {
			try {
				foreach(ArchiveVolume volume in DataManager.GetLogicDrives()) {
					string baseDirectory = volume.LogicDriveConfig.ArchiveBaseDirectory;
					IEnumerable<DriveInfo> systemDrives = _archiveSettings.GetDrives();
					DirectoryInfo directory = new DirectoryInfo(baseDirectory);
					foreach(DriveInfo systemDrive in systemDrives) {
						// Drives are matched by upper-cased root directory, and a drive that is
						// not ready within 60 s is skipped.
						if(ArchiveCommon.DriveHelper.IsReady(systemDrive, 60000) && systemDrive.RootDirectory.ToString().ToUpper() == _archiveSettings.GetDriveInfo(directory.FullName).RootDirectory.ToString().ToUpper()) {
							long usedSize = volume.CurrentSize() + volume.TotalCapacity();
							long fileNumber = volume.FileNumber();
							// Integer division truncates to whole GiB, so 7.9 GiB counts as 7 and
							// lands in the 1 GiB tier.
							long availableGb = Math.Min(systemDrive.AvailableFreeSpace + volume.ReservedSize - usedSize - volume.CurrentSize(), fileNumber) / (1024L * 1024L * 1024L);
							long fileSizeLimit;
							// Tiers: 4096 GB or more gives 16 GiB files; 2048 or more gives 8 GiB;
							// 1024 or more gives 4 GiB; 8 to 1023 gives 2 GiB; 4 to 7 gives 1 GiB;
							// 2 to 3 gives 512 MiB; below 2 gives 256 MiB.
							if(availableGb >= 4096L) {
								fileSizeLimit = 16L * 1024L * 1024L * 1024L;
							} else if(availableGb >= 2048L) {
								fileSizeLimit = 8L * 1024L * 1024L * 1024L;
							} else if(availableGb >= 1024L) {
								fileSizeLimit = 4L * 1024L * 1024L * 1024L;
							} else if(availableGb >= 8L) {
								fileSizeLimit = 2L * 1024L * 1024L * 1024L;
							} else if(availableGb >= 4L) {
								fileSizeLimit = 1024L * 1024L * 1024L;
							} else if(availableGb >= 2L) {
								fileSizeLimit = 512L * 1024L * 1024L;
							} else {
								fileSizeLimit = 256L * 1024L * 1024L;
							}
							volume.SetMaxFileSize(fileSizeLimit);
						}
					}
				}
			}
			catch(Exception e) {
				ArchiveCommon.LogManager.LogException(e, "");
			}
		}
		/// <summary>
		/// A null Config counts as serialized successfully.
		/// </summary>
		public bool SerializeConfig() {
			return Config == null || Config.Serialize();
		}
		/// <summary>
		/// Picks the first logical drive whose free space covers sizeMb, reserves that space on it
		/// and returns its "replication" folder. The size output is always sizeMb. If no drive
		/// fits, it deletes the oldest listed database file of the local archive and tries again.
		/// </summary>
		public bool TryPrepareReplicationFolder(long sizeMb, out string folder, out long size) {
			folder = string.Empty;
			size = sizeMb;
			bool found = false;
			bool retry = true;
			// Each retry pass starts with retry cleared; only a successful deletion below sets it
			// again, so a failed deletion or no deletable file ends the loop with found false.
			while(!found && retry) {
				retry = false;
				try {
					foreach(ArchiveVolume drive in DataManager.GetLogicDrives()) {
						string baseDirectory = drive.LogicDriveConfig.ArchiveBaseDirectory;
						try {
							// Any existing replication folder is removed on every drive, including
							// drives visited after one has already been chosen.
							if(Directory.Exists(Path.Combine(baseDirectory, "replication"))) {
								Gardalor.Util.DirectoryHelper.TryDeleteDirectoryWithFiles(Path.Combine(baseDirectory, "replication"));
							}
							if(!found) {
								if(!Directory.Exists(baseDirectory)) {
									Directory.CreateDirectory(baseDirectory);
								}
								// sizeMb is a long, so the byte count does not overflow int: 500
								// MB requires 524,288,000 free bytes.
								if(_archiveSettings.GetDriveInfo(baseDirectory).AvailableFreeSpace >= sizeMb * 1024 * 1024) {
									folder = Path.Combine(baseDirectory, "replication");
									found = true;
									drive.ReserveReplicationSpace(sizeMb * 1024 * 1024);
									drive.SetReplicationFolder(folder);
								}
							}
						}
						catch(Exception e) {
							ArchiveCommon.LogManager.LogException(e, "");
						}
					}
					// Only the first file of the first drive part that has any files is deleted
					// per pass.
					if(!found) {
						List<Gardalor.Archiving.ArchiveLogicDrivePart> driveParts = DataManager.ListDriveParts();
						if(driveParts != null && driveParts.Count > 0) {
							foreach(Gardalor.Archiving.ArchiveLogicDrivePart configLogicDrive in driveParts) {
								List<ArchiveFileBase> databaseInfos = DataManager.GetDbFilesForPart(configLogicDrive.Id);
								if(databaseInfos != null && databaseInfos.Count > 0) {
									// If LocalArchiveId is not in Archives, the indexer throws;
									// the outer catch logs it and the loop ends because retry is
									// still false.
									if(!Archives[LocalArchiveId].DeleteArchiveFile(databaseInfos[0].GetFileId(), LocalArchiveId)) {
										break;
									}
									retry = true;
									break;
								}
							}
						}
					}
				}
				catch(Exception e) {
					ArchiveCommon.LogManager.LogException(e, "");
				}
			}
			return found;
		}
		/// <summary>
		/// Archives.Add throws on a duplicate archive id. With withSearch the current _search is
		/// passed, which is null before StartDatabaseWriter; StartDatabaseWriter later sets the
		/// locator on every archive anyway.
		/// </summary>
		public void AddArchive(Guid archiveId, bool withSearch) {
			ArchiveFileManager info = new ArchiveFileManager(archiveId, withSearch ? _search : null, DataManager);
			Archives.Add(info.ArchiveId, info);
			DataManager.RegisterDrive(info.ArchiveId);
		}
		/// <summary>
		/// Database backups are off in the light edition or when the debug switch disables them.
		/// The new coordinator becomes the drive locator of every registered archive before it
		/// starts, and the method always returns true.
		/// </summary>
		public bool StartDatabaseWriter() {
			bool backupsEnabled = !ArchiveCommon.EditionInfo.IsLightEdition() && !Gardalor.DebugParams.Instance.DebugServerParams.DisableDbBackups;
			_search = new SearchCoordinator(DataManager, Config, _archiveSettings, backupsEnabled);
			foreach(ArchiveFileManager info in Archives.Values) {
				info.SetDriveLocator(_search);
			}
			_search.Start();
			return true;
		}
		/// <summary>
		/// Returns false when no archive is registered under the drive's RingId; otherwise
		/// ArchiveFileManager decides.
		/// </summary>
		public bool TryUpdateArchiveRange(Gardalor.Archiving.ArchiveLogicDriveConfig driveConfig, long sizeLimit, long reservedSize, bool rebuild, bool readOnly, bool skipCheck) {
			if(!Archives.TryGetValue(driveConfig.RingId, out ArchiveFileManager info)) {
				return false;
			}
			return info.RegisterArchive(driveConfig, sizeLimit, reservedSize, rebuild, readOnly, skipCheck);
		}
		/// <summary>
		/// Loads one logical disk into the archive. It registers its range, re-applies file size
		/// limits, and opens every valid archive file in its files folder. Old file headers are
		/// upgraded, the last I-frame and sound times are recorded per channel, and empty stubs are
		/// deleted. Disks with an empty logical drive id are ignored. The version 1.24 upgrade
		/// calls _search, so StartDatabaseWriter must run first.
		/// </summary>
		public void ProcessArchiveDisk(Gardalor.Archiving.ArchiveLogicDriveConfig driveConfig, long sizeLimit, long reservedSize, bool rebuild, bool readOnly, bool skipCheck) {
			if(driveConfig.ArchiveLogicDriveId != Guid.Empty) {
				ArchiveCommon.LogManager.GetLogger("ArchiveActions").Info($"We start downloading an archive information on the disk {driveConfig.ArchiveBaseDirectory} (driveId = {driveConfig.ArchiveLogicDriveId}, archiveId = {driveConfig.ArchiveId})");
				_ = TryUpdateArchiveRange(driveConfig, sizeLimit, reservedSize, false, readOnly, skipCheck);
				ApplyDiskLimits();
				try {
					if(Directory.Exists(Path.Combine(driveConfig.ArchiveBaseDirectory, ArchiveFileManager.DatabaseFolder))) {
						ArchiveCommon.LogManager.GetLogger("ArchiveActions").Info($"We start processing the folder with the database ({driveConfig.ArchiveBaseDirectory}, driveId = {driveConfig.ArchiveLogicDriveId}, archiveId = {driveConfig.ArchiveId})");
					} else {
						ArchiveCommon.LogManager.GetLogger("ArchiveActions").Info($"Note: There is no database folder on the logical disk ({driveConfig.ArchiveBaseDirectory}, driveId = {driveConfig.ArchiveLogicDriveId}, archiveId = {driveConfig.ArchiveId})");
					}
				}
				catch(Exception e) {
					ArchiveCommon.LogManager.GetLogger("ArchiveActions").Error(e, "arekifdkdfk");
					ArchiveCommon.LogManager.LogException(e, "arekifdkdfk");
				}
				if(Directory.Exists(Path.Combine(driveConfig.ArchiveBaseDirectory, ArchiveFileManager.FilesFolder))) {
					ArchiveCommon.LogManager.GetLogger("ArchiveActions").Info($"We start processing a folder with archive files ({driveConfig.ArchiveBaseDirectory}, driveId = {driveConfig.ArchiveLogicDriveId}, archiveId = {driveConfig.ArchiveId})");
					// A failure on one file is logged and the scan moves on to the next file.
					string[] files = Directory.GetFiles(Path.Combine(driveConfig.ArchiveBaseDirectory, ArchiveFileManager.FilesFolder));
					long processed = 0;
					int startTick = Environment.TickCount;
					// One fresh id is shared by every file in this pass whose DbId needs replacing
					// while the drive has no current id.
					var newDbId = Guid.NewGuid();
					foreach(string file in files) {
						try {
							// Only extensionless files are archive data; sidecars such as .hdr and
							// .db3 are skipped here.
							if(!string.IsNullOrEmpty(Path.GetExtension(file))) {
								continue;
							}
							// A file is accepted only if its header reads, its id is non-empty,
							// its name equals the id in "N" format (compared case-insensitively)
							// and a size is known. Anything else is logged as damaged and left in
							// place.
							if(FileArchive.TryReadHeader(file, out Guid fileId, out long? fileSize, out Gardalor.Archiving.ArchiveFileHeader header) && fileId != Guid.Empty && Path.GetFileName(file).ToUpperInvariant() == fileId.ToString("N").ToUpperInvariant() && fileSize.HasValue && header != null) {
								if(header.LogicDriveId == driveConfig.ArchiveLogicDriveId) {
									// The file must hold frame or event times, and its DbId must
									// be the drive's current id, its previous id, the file's own
									// id or empty.
									if((header.MinDateTime != null || header.MinEventDateTime != null) && (header.DbId == driveConfig.CurId || header.DbId == driveConfig.PrevId || header.DbId == fileId || header.DbId == Guid.Empty)) {
										#region исправление данных
										// An empty DbId or one equal to the file's own id is
										// rewritten to the drive's current id, or to newDbId when
										// the drive has none.
										if(header.DbId == Guid.Empty || header.DbId == fileId) {
											header.DbId = driveConfig.CurId == Guid.Empty ? newDbId : driveConfig.CurId;
										}
										#endregion
										AddArchiveFile(Path.GetFileName(file), fileId, LocalArchiveId, driveConfig.ArchiveLogicDriveId, false, true, fileSize, header);
										processed++;
										// Upgrades are cumulative: a version 1.0 file passes
										// through all three blocks in turn. This first one only
										// reads dbFile.Header.
										if(header.Version < 1.1) {
											ArchiveFileBase dbFile = DataManager.FindDbFile(fileId);
											if(dbFile != null) {
												_ = dbFile.Header;
											}
										}
										// Files older than 1.11 are stamped 1.11 and set
										// read-only.
										if(header.Version < 1.11) {
											ArchiveFileBase dbFile = DataManager.FindDbFile(fileId);
											if(dbFile != null && dbFile.Header != null) {
												dbFile.Header.Version = 1.11;
												dbFile.SetReadOnly(true);
											}
										}
										// Files older than 1.24 are moved to 1.24. On a drive
										// without a current id, the first such file with both a
										// min and a max time becomes the drive's current database.
										// Its range initializes the config, the previous id is
										// resolved and cleared, and the config is saved. The
										// file's readers and writers are then closed regardless of
										// whether they are idle.
										if(header.Version < 1.24) {
											ArchiveFileBase dbFile = DataManager.FindDbFile(fileId);
											if(dbFile != null && dbFile.Header != null) {
												// Once CurInit has set a current id, later files in
												// this scan take the else branch and receive that
												// id.
												if(driveConfig.CurId == Guid.Empty) {
													if(dbFile.Header.MinDateTime.HasValue) {
														if(dbFile.Header.MaxDateTime.HasValue) {
															_search.ResolveByName(driveConfig.ArchiveBaseDirectory, driveConfig.PrevId, false);
															driveConfig.CurInit(dbFile.Header.DbId, (DateTime)dbFile.Header.MinDateTime, (DateTime)dbFile.Header.MaxDateTime);
															driveConfig.PrevClear();
															driveConfig.Serialize();
														}
													}
												} else {
													dbFile.Header.DbId = driveConfig.CurId;
												}
												dbFile.Header.Version = 1.24;
												dbFile.SetReadOnly(true);
												dbFile.CloseReaderIfIdle(true);
												dbFile.CloseWriterIfIdle(true);
											}
										}
										// Seeds DataManager with each channel's last I-frame and
										// last sound frame time from this file's header.
										foreach(Guid channelId in header.ChannelsGuids) {
											DateTime? lastTime = header.GetLastFrameDateTime(channelId, Gardalor.FrameTypes.I_Frame);
											if(lastTime != null) {
												DataManager.RecordFrame(channelId, (DateTime)lastTime, fileId, Gardalor.FrameTypes.I_Frame);
											}
											lastTime = header.GetLastFrameDateTime(channelId, Gardalor.FrameTypes.Sound);
											if(lastTime != null) {
												DataManager.RecordFrame(channelId, (DateTime)lastTime, fileId, Gardalor.FrameTypes.Sound);
											}
										}
									} else if((header.IsStub ?? false) && header.MinDateTime is null && header.MinEventDateTime is null) {
										try {
											ArchiveCommon.LogManager.GetLogger("ArchiveActions").Info($"An archive file is detected {file} - Delete this file (DriveID = {driveConfig.ArchiveLogicDriveId}, archiveId = {driveConfig.ArchiveId})");
											if(File.Exists(file)) {
												File.Delete(file);
											}
											_ = ArchiveCommon.FileHelper.TryDeleteFile($"{file}.hdr");
											_ = ArchiveCommon.FileHelper.TryDeleteFile($"{file}.copy.hdr");
											if(File.Exists($"{file}.db3")) {
												File.Delete($"{file}.db3");
											}
											if(File.Exists($"{file}.db3 - journal")) {
												File.Delete($"{file}.db3 - journal");
											}
										}
										catch(Exception e) {
											ArchiveCommon.LogManager.LogException(e, "");
										}
									}
								} else {
									// Files whose header names another logical drive are left
									// untouched.
									ArchiveCommon.LogManager.GetLogger("ArchiveActions").Info($"An archive file is found {file} From another logical disk.- Nothing Week (DriveID = {driveConfig.ArchiveLogicDriveId}, archiveId = {driveConfig.ArchiveId})");
								}
							} else {
								ArchiveCommon.LogManager.GetLogger("ArchiveActions").Info($"Incorrect (damaged) is detected. {file} - do nothing (driveid = {driveConfig.ArchiveLogicDriveId}, archiveId = {driveConfig.ArchiveId})");
							}
						}
						catch(Exception e) {
							ArchiveCommon.LogManager.LogException(e, "arerureujjk.");
						}
					}
					// Elapsed time is floored to 1 ms to avoid dividing by zero. For example, 500
					// files in 2000 ms logs 250 files/s.
					int elapsed = Environment.TickCount - startTick;
					if(elapsed < 1) elapsed = 1;
					ArchiveCommon.LogManager.GetLogger("ArchiveActions").Info($"Processed archive files: {processed} (Total Files {files.Length}), Time: {elapsed} MS ({(double)processed / (double)elapsed * 1000.0D} Files / s)");
				} else {
					ArchiveCommon.LogManager.GetLogger("ArchiveActions").Info($"Note: There is no folder with archival files on the logical disk ({driveConfig.ArchiveBaseDirectory}, driveId = {driveConfig.ArchiveLogicDriveId}, archiveId = {driveConfig.ArchiveId})");
				}
			}
		}
		/// <summary>
		/// Returns false for an unknown archive id; otherwise the archive opens or creates the
		/// file.
		/// </summary>
		public bool AddArchiveFile(string fileName, Guid fileId, Guid archiveId, Guid logicDriveId, bool create, bool readOnly, long? fileSize, Gardalor.Archiving.ArchiveFileHeader header) {
			if(!Archives.TryGetValue(archiveId, out ArchiveFileManager info)) {
				return false;
			}
			return info.OpenOrCreateFile(fileName, fileId, logicDriveId, create, readOnly, fileSize, header);
		}
		/// <summary>
		/// Stream records are stored before the archive check, so they exist even when this returns
		/// false. The channel name is registered in DataManager only for a known archive.
		/// </summary>
		public bool AddChannel(Guid archiveId, Guid channelId, string name, Gardalor.Archiving.ArchiveChannelType channelType, ThinningPlan plan) {
			// Needs the _recordIndex created by StartArchiving.
			AddChannelTypes(channelId, name, channelType, plan);
			if(!(Archives.TryGetValue(archiveId, out var info))) {
				return false;
			}
			DataManager.RegisterChannel(channelId, name, channelType);
			return true;
		}
		public void AddChannelTypes(Guid channelId, string name, Gardalor.Archiving.ArchiveChannelType channelType, ThinningPlan plan) {
			foreach(ThinningLayer layer in plan.Layers()) {
				AddChannelLayer(channelId, name, channelType, layer);
			}
		}
		/// <summary>
		/// Camera channels get Video records and all other channel types get Sound. Every layer
		/// also gets TagsData and StructuredTextData records, and all of them share one StreamInfo
		/// built with Config.ArchiveId.
		/// </summary>
		private void AddChannelLayer(Guid channelId, string name, Gardalor.Archiving.ArchiveChannelType channelType, ThinningLayer layer) {
			Point2D deepnessRange = layer.DeepnessRange;
			ThinningRule rule = layer.Rule;
			int layerIndex = rule.Layer;
			var archiveType = channelType == Gardalor.Archiving.ArchiveChannelType.Camera ? Gardalor.NewArchive.ArchiveTypes.Video : Gardalor.NewArchive.ArchiveTypes.Sound;
			Guid archiveId = Config.ArchiveId;
			StreamInfo streamInfo = new StreamInfo(deepnessRange, archiveId, name, rule);
			StoreStreamInfo(channelId, archiveType, layerIndex, streamInfo);
			StoreStreamInfo(channelId, Gardalor.NewArchive.ArchiveTypes.TagsData, layerIndex, streamInfo);
			StoreStreamInfo(channelId, Gardalor.NewArchive.ArchiveTypes.StructuredTextData, layerIndex, streamInfo);
		}
		/// <summary>
		/// Layer 0 also gets an ExtendedFrames key, so layer 0 of a camera yields 6 records and any
		/// other layer yields 3.
		/// </summary>
		private void StoreStreamInfo(Guid channelId, Gardalor.NewArchive.ArchiveTypes archiveType, int layer, StreamInfo streamInfo) {
			ArchiveKey key = new ArchiveKey(archiveType, Gardalor.NewArchive.MediaTypes.Frames, channelId, layer);
			_recordIndex.StoreRecord(key, streamInfo);
			if(layer == 0) {
				ArchiveKey extendedKey = new ArchiveKey(archiveType, Gardalor.NewArchive.MediaTypes.ExtendedFrames, channelId, layer);
				_recordIndex.StoreRecord(extendedKey, streamInfo);
			}
		}
		/// <summary>
		/// Starting is a no-op while _thread is set. StopWorker clears the field, and only then can
		/// a new thread be created.
		/// </summary>
		public void StartWorker() {
			if(_thread == null) {
				_thread = new System.Threading.Thread(RunArchiveLoop);
				_thread.Name = "Archive";
				_thread.Start();
			}
		}
		/// <summary>
		/// Only signals the loop; it does not wait. Use StopWorker to wait for the thread.
		/// </summary>
		public void RequestStop() {
			_stopRequested = true;
		}
		/// <summary>
		/// Returns true when no thread was started; otherwise it returns whether Join finished
		/// within timeoutMs. _thread is cleared in both cases.
		/// </summary>
		public bool StopWorker(int timeoutMs) {
			_stopRequested = true;
			bool stopped = true;
			if(_thread != null) {
				stopped = _thread.Join(timeoutMs);
				_thread = null;
			}
			return stopped;
		}
		/// <summary>
		/// An unforced call does work at most every 60.5 s. A forced call also passes force to each
		/// file so readers and writers are closed. A failure on one file does not stop the others.
		/// </summary>
		public void FlushArchives(bool force) {
			if(force || ArchiveCommon.TimeHelper.CheckAndResetInterval(ref _lastFlushTick, 60500)) {
				try {
					foreach(ArchiveFileBase databaseInfo in DataManager.GetDbFiles(LocalArchiveId)) {
						try {
							databaseInfo.CloseReaderIfIdle(force);
							databaseInfo.CloseWriterIfIdle(force);
						}
						catch(Exception e) {
							ArchiveCommon.LogManager.LogException(e, "");
						}
					}
				}
				catch(Exception e) {
					ArchiveCommon.LogManager.LogException(e, "");
				}
			}
		}
		/// <summary>
		/// Body of the worker thread. First it decides whether archive and database drives are
		/// usable, records the Working state and writes drive configs. Then it loops until a stop
		/// is requested, handling one queued event per pass together with the periodic jobs. After
		/// the loop it clears the flags, drains the remaining events, flushes, stops the database
		/// writer, closes the catalog and records state None.
		/// </summary>
		protected void RunArchiveLoop() {
			try {
				var state = new ArchiveLoopState();
				_statusLog.SetStatus("ArchiveWorking", "archive starting", false);
				// The logical drives are compared with drive settings from the server settings. A
				// kind of drive is usable only if the settings list enabled drives of that kind
				// and at least one logical drive id matches one of them.
				var drivesInfo = DataManager.GetLogicDrives();
				bool hasDrives = drivesInfo != null && drivesInfo.Any();
				_archiveDrivesAvailable = hasDrives;
				_databaseDrivesAvailable = hasDrives;

				Gardalor.Config.ServerSettings serverSettings = ArchiveCommon.ArchiveTimeSourceProvider.GetServerSettings();
				state.ArchiveDrives = serverSettings?.archiveDrivesList.FindAll(drive => drive.EnableArchiveOnDrive);
				if(state.ArchiveDrives != null && state.ArchiveDrives.Any()) {
					if(!drivesInfo.FindAll(state.HasMatchingArchiveDrive).Any()) {
						// Если не нашли диски для архива, то архиватор выводим из работы
						SetErrorInAllDrivesCorrupted(true);
						_archiveDrivesAvailable = false;
					}
				} else {
					_archiveDrivesAvailable = false;
				}

				state.DatabaseDrives = serverSettings?.archiveDrivesList.FindAll(drive => drive.EnableDatabaseOnDrive);
				if(state.DatabaseDrives != null && state.DatabaseDrives.Any()) {
					if(!drivesInfo.FindAll(state.HasMatchingDatabaseDrive).Any()) {
						// Если не нашли диски для БД, то выводим из работы
						_databaseDrivesAvailable = false;
					}
				} else {
					_databaseDrivesAvailable = false;
				}

				// A stop requested during setup returns before the Working state is written, and
				// the shutdown sequence below is skipped.
				if(_stopRequested) {
					return;
				}

				LastActivityTick = Environment.TickCount;

				SaveState(Gardalor.ArchiveSystemState.Working);

				DataManager.WriteLogicDriveConfigs();

				_lastConfigWriteTick = Environment.TickCount;
				_frameErrorCount = 0;
				_channelErrorCount = 0;
				int startTick = Environment.TickCount;
				int cutoffTick = 0;
				// Set one hour minus 60 s in the past, so the first write-speed event is published
				// about 60 s after start and then hourly.
				int speedEventTick = Environment.TickCount - 3600 * 1000 + 60000;

				// Config writes run on this executor, so a slow disk write does not stall event
				// handling.
				var configWriter = new Gardalor.Util.AsyncExecutor("WriteLogicDriveConfigs", 1, 2);

				while(!IsStopRequested()) {
					try {
						_statusLog.SetStatus("ArchiveWorking", "archive working", false);

						LastActivityTick = Environment.TickCount;

						// GetWriteSpeed is divided by 1024 twice before it is published in the
						// event.
						if(ArchiveCommon.TimeHelper.CheckAndResetInterval(ref speedEventTick, 3600 * 1000)) {
							ArchiveCommon.ArchiveTimeSourceProvider.PublishEvent(Gardalor.RealTimeFrameProviding.CoreEvent.CreateSystemEvent(new Gardalor.RealTimeFrameProviding.ArchiveWriteSpeedEvent(GetWriteSpeed() / 1024.0D / 1024.0D), new Gardalor.RealTimeFrameProviding.SystemInitiator(Gardalor.SystemInitiatorTypes.SystemInTheProgram), Gardalor.RealTimeFrameProviding.EventCategories.Info));
						}
						// Every 30.1 s the drive configs are queued for writing. The database
						// error state is polled only after 60 s of uptime, so startup noise does
						// not raise the flag.
						if(ArchiveCommon.TimeHelper.IsElapsed(_lastConfigWriteTick, 30 * 1000 + 100)) {
							configWriter.ExecuteAsync(SaveLogicDriveConfigs);
							_lastConfigWriteTick = Environment.TickCount;
							if(ArchiveCommon.TimeHelper.IsElapsed(startTick, 60000)) {
								SetErrorInDbSaving(_search.GetSaveErrorState());
							}
						}

						// Logs a step when it takes longer than 1500 ms; it is restarted around
						// each timed step.
						var durationLogger = new SlowOperationLogger(1500);
						durationLogger.Start();

						// The 100 ms timeout keeps the loop ticking for flushes and timers when no
						// events arrive; the item is disposed after each pass.
						using(var item = _eventsQueue.DequeueWithTimeout(100)) {
							durationLogger.Stop("Queue.Dequeue");

							// An event is saved only when database drives are usable and it comes
							// from a channel DataManager knows by name, or it is a system event.
							if(_databaseDrivesAvailable && item is not null && (DataManager.HasChannelName(item.SourceId) || item.SourceId == Gardalor.RealTimeFrameProviding.CoreEvent.SystemEventId)) {
								durationLogger.Start();
								try {
									SaveEvent(item);
								} catch(Exception e) {
									ArchiveCommon.LogManager.LogException(e, "Error while saving an event in the archive.");
								}
								durationLogger.Stop("_db.WriteFrame");
								durationLogger.Start();
							}
							FlushArchives(false);
							// Every 10 minutes the data cutoff moves to the catalog's earliest
							// time across all known channels.
							if(ArchiveCommon.TimeHelper.CheckAndResetInterval(ref cutoffTick, 600000)) {
								DateTime? oldestDate = _catalog.GetInfo().GetMinTime(DataManager.GetChannelIds());
								if(oldestDate != null) {
									DataManager.SetCutoff((DateTime)oldestDate);
								}
							}
						}
					} catch(Exception e) {
						ArchiveCommon.LogManager.LogException(e, "Error in the main archive stream.");
					}
				}
				try {
					// Clearing to null goes through the same 30 s rule, so the frames flag stays
					// as it is if it changed within the last 30 s.
					SetErrorInFramesSaving(null);
					SetErrorInDbSaving(null);
					SetErrorInAllDrivesCorrupted(null);
					try {
						int savedCount = 0;
						// Draining stops after 1,000,000 events, or at the first item that fails
						// the save filter, including the null returned by an empty queue. An event
						// from an unknown channel therefore ends the drain.
						while(savedCount < 1000000) {
							using(var item = _eventsQueue.DequeueOrDefault()) {
								if(_databaseDrivesAvailable && item is not null && (DataManager.HasChannelName(item.SourceId) || item.SourceId == Gardalor.RealTimeFrameProviding.CoreEvent.SystemEventId)) {
									SaveEvent(item);
								} else {
									break;
								}
								++savedCount;
							}
						}
					} catch(Exception e) {
						ArchiveCommon.LogManager.LogException(e, "");
					}

					// This sequence must run in order: configs are written, files are
					// force-flushed, the database writer is stopped, and then the catalog is
					// closed.
					DataManager.WriteLogicDriveConfigs();

					FlushArchives(true);
					StopDatabaseWriter();
					_catalog.Close();
					if(_search != null) {
						// Waits up to 240 s for the search coordinator, and the status message
						// reports whether all data reached the disk.
						bool allWritten = _search.IsSearchRunning(240000);
						_statusLog.SetStatus("ArchiveWorking", (allWritten ? "The archiving system is successfully stopped, all data is recorded on the disk." : "When the archiving system is stopped, the problems have changed problems - it was not possible to write all the data to the disk."), true);
					}

					SaveState(Gardalor.ArchiveSystemState.None);
				} catch(Exception e) {
					ArchiveCommon.LogManager.LogException(e, "Error when completing the main stream of archive.");
				}
			}
			catch(Exception e) {
				ArchiveCommon.LogManager.LogException(e, "");
			}
		}

		/// <summary>
		/// Callback for the asynchronous config writer in the worker loop.
		/// </summary>
		private void SaveLogicDriveConfigs() {
			DataManager.WriteLogicDriveConfigs();
		}

		private bool IsStopRequested() {
			return _stopRequested;
		}
		/// <summary>
		/// Writes the state's integer value as one text line to the state file. A failed write
		/// becomes an exception that is caught and logged here, so callers never see a failure.
		/// </summary>
		public void SaveState(Gardalor.ArchiveSystemState state) {
			try {
				using(MemoryStream memoryStream = new MemoryStream()) {
					// The writer is disposed first so its text is flushed before ToArray, which
					// still works on the closed MemoryStream.
					using(StreamWriter streamWriter = new StreamWriter(memoryStream)) {
						streamWriter.WriteLine((int)state);
					}
					if(!ArchiveCommon.FileHelper.TryWriteAllBytes(ArchiveCommon.ArchivePaths.GetStateFilePath(), memoryStream.ToArray())) {
						throw new Exception("dfdfddf");
					}
				}
			}
			catch(Exception e) {
				ArchiveCommon.LogManager.LogException(e, "");
			}
		}
		/// <summary>
		/// Returns Inactive when the state file is missing or cannot be read or parsed. An empty
		/// file yields 0, because Convert.ToInt32 of a null string is 0.
		/// </summary>
		public Gardalor.ArchiveSystemState LoadState() {
			try {
				if(ArchiveCommon.FileHelper.FileExists(ArchiveCommon.ArchivePaths.GetStateFilePath())) {
					using(MemoryStream memoryStream = new MemoryStream(ArchiveCommon.FileHelper.ReadAllBytes(ArchiveCommon.ArchivePaths.GetStateFilePath()))) {
						using(StreamReader streamReader = new StreamReader(memoryStream)) {
							return (Gardalor.ArchiveSystemState)Convert.ToInt32(streamReader.ReadLine());
						}
					}
				}
				return Gardalor.ArchiveSystemState.Inactive;
			}
			catch(Exception e) {
				ArchiveCommon.LogManager.LogException(e, "");
				return Gardalor.ArchiveSystemState.Inactive;
			}
		}
		public long GetWriteSpeed() {
			return _speedMeter.TotalBytes();
		}
		public long GetBytesWritten() {
			return _speedMeter.UsedBytes();
		}
		public long GetFramesWritten() {
			return _speedMeter.FreeBytes();
		}
		/// <summary>
		/// Hands the frame to the catalog. Any exception counts as a frame error toward the
		/// frames-saving flag.
		/// </summary>
		private void SaveFrame(ArchiveCommon.FrameSaveRequest request) {
			try {
				var frame = request.Frame;
				_catalog.ReadMedia(frame);
				_statusLog.SetStatus("ArchiveSaved", "frame saved to disk", false);
			} catch(Exception e) {
				ArchiveCommon.LogManager.LogException(e, "Error while saving the frame in the archive.");
				OnFrameSaveError();
			}
		}
		/// <summary>
		/// The third consecutive frame error raises the flag to true and restarts the count. For
		/// example, errors 1 and 2 change nothing and error 3 sets true. Any frame error resets the
		/// channel count.
		/// </summary>
		private void OnFrameSaveError() {
			_channelErrorCount = 0;
			_frameErrorCount++;
			if(_frameErrorCount > 2) {
				SetErrorInFramesSaving(true);
				_frameErrorCount = 0;
			}
		}
		/// <summary>
		/// Each channel error is recorded in the counters by channel, media type and layer. The
		/// third in a row sets the flag to false, which is subject to the 30 s hold in
		/// SetErrorInFramesSaving.
		/// </summary>
		private void OnChannelSaveError(Guid channelId, Gardalor.NewArchive.MediaTypes mediaType, int layer) {
			SaveCounters().RegisterChannelError(channelId, mediaType, layer);
			_frameErrorCount = 0;
			_channelErrorCount++;
			if(_channelErrorCount > 2) {
				SetErrorInFramesSaving(false);
				_channelErrorCount = 0;
			}
		}
		/// <summary>
		/// The event's type must still have a description with a save mode. A successfully
		/// converted record is saved under Video, and also under StructuredTextData when a
		/// duplicate drive exists. Archive times are updated from the item's timestamp for every
		/// item, saved or not.
		/// </summary>
		private void SaveEvent(ArchiveCommon.EventQueueItem item) {
			var coreEvent = item.Event;
			if(ArchiveCommon.ConfigHub.GetInstance().EventDescriptions.TryGetValue(coreEvent.RawEvent.GetType().GUID, out var configurationEventInfo) && configurationEventInfo.SaveMode != Gardalor.RealTimeFrameProviding.EventSaveMode.None) {
				SlowOperationLogger durationLogger = new SlowOperationLogger(1500);
				durationLogger.Start();
				var eventRecord = ArchiveCommon.CoreEventFactory.TryConvertToArchiveDbData(coreEvent);
				durationLogger.Stop("TryConvertToArchiveDbData");

				List<Gardalor.NewArchive.ArchiveTypes> archiveTypes = new List<Gardalor.NewArchive.ArchiveTypes>();
				archiveTypes.Add(Gardalor.NewArchive.ArchiveTypes.Video);
				if(HasDuplicateDrive()) {
					archiveTypes.Add(Gardalor.NewArchive.ArchiveTypes.StructuredTextData);
				}

				foreach(var archiveType in archiveTypes) {
					if(eventRecord != null) {
						durationLogger.Start();
						_search.SaveEvent(item.Timestamp, eventRecord, archiveType);
						durationLogger.Stop($"_db.SaveArchiveDbData archiveType = {archiveType}");
					}
				}
			}

			DataManager.UpdateArchiveTimes(item.Timestamp);
		}

		/// <summary>
		/// True when no coordinator exists; an exception while asking gives false.
		/// </summary>
		public bool IsDatabaseHealthy() {
			try {
				if(_search != null) {
					return _search.HasRunningSearches();
				}
				return true;
			}
			catch(Exception e) {
				ArchiveCommon.LogManager.LogException(e, "");
				return false;
			}
		}

		/// <summary>
		/// Errors while stopping are logged and not rethrown, so the shutdown sequence continues.
		/// </summary>
		public void StopDatabaseWriter() {
			try {
				if(_search != null) {
					_search.Stop();
				}
			} catch(Exception e) {
				ArchiveCommon.LogManager.LogException(e, "");
			}
		}

		/// <summary>
		/// True when no coordinator exists; otherwise returns the coordinator's answer within
		/// timeoutMs, or false on an exception.
		/// </summary>
		public bool WaitForDatabaseWriter(int timeoutMs) {
			try {
				if(_search != null) {
					return _search.IsSearchRunning(timeoutMs);
				}
				return true;
			}
			catch(Exception e) {
				ArchiveCommon.LogManager.LogException(e, "");
				return false;
			}
		}

		public void Heartbeat() {
		}
		/// <summary>
		/// Reads up to count frames starting offset steps away from position, returning how many
		/// were read. Frames are stored oldest first in both directions. The read stops early at a
		/// chain end, at a file the local archive does not know, or at an unreadable item, and the
		/// arrays are trimmed to what was read.
		/// </summary>
		protected int ReadFrames(Gardalor.Archiving.ArchivePos position, int offset, int count, bool forward, out Gardalor.RealTimeFrameProviding.RawFrameWrapper[] frames, out Gardalor.Archiving.FrameLink[] links) {
			try {
				frames = null;
				links = null;
				Gardalor.Archiving.ArchivePos current = position;
				Guid currentFileId = Guid.Empty;
				bool direction = forward;
				// A negative offset flips only the skip direction. For example, offset -3 with
				// forward true first walks 3 frames back, then reads forward.
				if(offset < 0) {
					offset = -offset;
					direction = !direction;
				}
				for(int step = 0; step < offset; step++) {
					if(current == null) {
						return 0;
					}
					// File membership is checked only when the chain crosses into another file,
					// not for every frame.
					if(currentFileId != current.FileId) {
						if(!DataManager.ContainsDbFile(LocalArchiveId, current.FileId)) {
							return 0;
						}
						currentFileId = current.FileId;
					}
					ArchiveCommon.ArchiveHeaderRecord header = GetFrameInfo(current);
					if(header == null) {
						return 0;
					}
					current = direction ? header.Next : header.Previous;
				}
				if(current == null) {
					return 0;
				}
				// Both arrays are sized for the full count; the early-exit branches copy out just
				// the filled part.
				frames = new Gardalor.RealTimeFrameProviding.RawFrameWrapper[count];
				links = new Gardalor.Archiving.FrameLink[count];
				// Going backward fills from the end, so with count 5 and 3 frames read, slots 2 to
				// 4 hold data and the copy from count - index = 2 keeps them.
				for(int index = 0; index < count; index++) {
					if(current == null) {
						Gardalor.RealTimeFrameProviding.RawFrameWrapper[] resultFrames = new Gardalor.RealTimeFrameProviding.RawFrameWrapper[index];
						Gardalor.Archiving.FrameLink[] resultLinks = new Gardalor.Archiving.FrameLink[index];
						if(forward) {
							System.Array.Copy(frames, 0, resultFrames, 0, index);
							System.Array.Copy(links, 0, resultLinks, 0, index);
						} else {
							System.Array.Copy(frames, count - index, resultFrames, 0, index);
							System.Array.Copy(links, count - index, resultLinks, 0, index);
						}
						frames = resultFrames;
						links = resultLinks;
						return index;
					}
					if(currentFileId != current.FileId) {
						if(!DataManager.ContainsDbFile(LocalArchiveId, current.FileId)) {
							Gardalor.RealTimeFrameProviding.RawFrameWrapper[] resultFrames = new Gardalor.RealTimeFrameProviding.RawFrameWrapper[index];
							Gardalor.Archiving.FrameLink[] resultLinks = new Gardalor.Archiving.FrameLink[index];
							if(forward) {
								System.Array.Copy(frames, 0, resultFrames, 0, index);
								System.Array.Copy(links, 0, resultLinks, 0, index);
							} else {
								System.Array.Copy(frames, count - index, resultFrames, 0, index);
								System.Array.Copy(links, count - index, resultLinks, 0, index);
							}
							frames = resultFrames;
							links = resultLinks;
							return index;
						}
						currentFileId = current.FileId;
					}
					ArchiveCommon.ArchiveItem item = GetFrameWrapper(current);
					if(item == null || item.Header == null) {
						Gardalor.RealTimeFrameProviding.RawFrameWrapper[] resultFrames = new Gardalor.RealTimeFrameProviding.RawFrameWrapper[index];
						Gardalor.Archiving.FrameLink[] resultLinks = new Gardalor.Archiving.FrameLink[index];
						if(forward) {
							System.Array.Copy(frames, 0, resultFrames, 0, index);
							System.Array.Copy(links, 0, resultLinks, 0, index);
						} else {
							System.Array.Copy(frames, count - index, resultFrames, 0, index);
							System.Array.Copy(links, count - index, resultLinks, 0, index);
						}
						frames = resultFrames;
						links = resultLinks;
						return index;
					}
					if(forward) {
						frames[index] = item.Frame;
						links[index] = new Gardalor.Archiving.FrameLink(item.Header.SourceId, item.Frame.TimeStamp, current.ToByteArray());
						current = item.Header.Next;
					} else {
						frames[count - index - 1] = item.Frame;
						links[count - index - 1] = new Gardalor.Archiving.FrameLink(item.Header.SourceId, item.Frame.TimeStamp, current.ToByteArray());
						current = item.Header.Previous;
					}
				}
				return count;
			}
			catch(Exception e) {
				ArchiveCommon.LogManager.LogException(e, "Error reading the frame of the frame forward.");
				frames = null;
				links = null;
				return 0;
			}
		}
		/// <summary>
		/// Works like ReadFrames, but during fast playback or key-frame-only playback it can jump
		/// ahead from an I-frame to a later independent frame. The aim is to keep shown frames
		/// about one playback interval apart.
		/// </summary>
		protected int ReadFramesWithSkip(Gardalor.Archiving.ArchivePos position, int offset, int count, bool forward, bool skipFrames, double speed, bool keyFramesOnly, out Gardalor.RealTimeFrameProviding.RawFrameWrapper[] frames, out Gardalor.Archiving.FrameLink[] links) {
			try {
				frames = null;
				links = null;
				Gardalor.Archiving.ArchivePos current = position;
				Guid currentFileId = Guid.Empty;
				bool direction = forward;
				if(offset < 0) {
					offset = -offset;
					direction = !direction;
				}
				for(int step = 0; step < offset; step++) {
					if(current == null) {
						return 0;
					}
					if(currentFileId != current.FileId) {
						if(!DataManager.ContainsDbFile(LocalArchiveId, current.FileId)) {
							return 0;
						}
						currentFileId = current.FileId;
					}
					ArchiveCommon.ArchiveHeaderRecord header = GetFrameInfo(current);
					if(header == null) {
						return 0;
					}
					current = direction ? header.Next : header.Previous;
				}
				if(current == null) {
					return 0;
				}
				frames = new Gardalor.RealTimeFrameProviding.RawFrameWrapper[count];
				links = new Gardalor.Archiving.FrameLink[count];
				// index advances only after a frame is stored, so each pass either adds a frame or
				// leaves through an early return.
				for(int index = 0; index < count;) {
					if(current == null) {
						Gardalor.RealTimeFrameProviding.RawFrameWrapper[] resultFrames = new Gardalor.RealTimeFrameProviding.RawFrameWrapper[index];
						Gardalor.Archiving.FrameLink[] resultLinks = new Gardalor.Archiving.FrameLink[index];
						if(forward) {
							System.Array.Copy(frames, 0, resultFrames, 0, index);
							System.Array.Copy(links, 0, resultLinks, 0, index);
						} else {
							System.Array.Copy(frames, count - index, resultFrames, 0, index);
							System.Array.Copy(links, count - index, resultLinks, 0, index);
						}
						frames = resultFrames;
						links = resultLinks;
						return index;
					}
					if(currentFileId != current.FileId) {
						if(!DataManager.ContainsDbFile(LocalArchiveId, current.FileId)) {
							Gardalor.RealTimeFrameProviding.RawFrameWrapper[] resultFrames = new Gardalor.RealTimeFrameProviding.RawFrameWrapper[index];
							Gardalor.Archiving.FrameLink[] resultLinks = new Gardalor.Archiving.FrameLink[index];
							if(forward) {
								System.Array.Copy(frames, 0, resultFrames, 0, index);
								System.Array.Copy(links, 0, resultLinks, 0, index);
							} else {
								System.Array.Copy(frames, count - index, resultFrames, 0, index);
								System.Array.Copy(links, count - index, resultLinks, 0, index);
							}
							frames = resultFrames;
							links = resultLinks;
							return index;
						}
						currentFileId = current.FileId;
					}
					// Skipping is considered only when enabled and either the speed is above 1 or
					// only key frames are wanted.
					if(skipFrames && (speed > 1D || keyFramesOnly)) {
						ArchiveCommon.ArchiveHeaderRecord header = GetFrameInfo(current);
						if(header == null) {
							current = null;
							continue;
						}
						// The jump starts only from an I-frame that meets one of these: the speed
						// reaches the configured minimum skip rate, only key frames are wanted, or
						// the format is intra-only.
						if(header.FrameType == Gardalor.FrameTypes.I_Frame) {
							if(speed >= ArchiveCommon.FrameSkipSettings.MinSkipRate || keyFramesOnly || ArchiveCommon.EncodingFormatHelper.IsIntraOnlyFormat(header.EncodingFormat)) {
								DateTime startTime = header.Timestamp;
								Gardalor.Archiving.ArchivePos candidate = null;
								// candidate is the latest position that can be shown on its own;
								// frames in dependent formats are never chosen.
								if(!ArchiveCommon.EncodingFormatHelper.IsDependentFormat(header.EncodingFormat)) {
									candidate = current;
								}
								int iterations = 0;
								while(true) {
									iterations++;
									Gardalor.Archiving.ArchivePos nextPos = forward ? header.Next : header.Previous;
									// The scan gives up after 3000 headers or at the chain end,
									// returning only the frames collected so far.
									if(nextPos == null || iterations > 3000) {
										Gardalor.RealTimeFrameProviding.RawFrameWrapper[] resultFrames = new Gardalor.RealTimeFrameProviding.RawFrameWrapper[index];
										Gardalor.Archiving.FrameLink[] resultLinks = new Gardalor.Archiving.FrameLink[index];
										if(forward) {
											System.Array.Copy(frames, 0, resultFrames, 0, index);
											System.Array.Copy(links, 0, resultLinks, 0, index);
										} else {
											System.Array.Copy(frames, count - index, resultFrames, 0, index);
											System.Array.Copy(links, count - index, resultLinks, 0, index);
										}
										frames = resultFrames;
										links = resultLinks;
										return index;
									}
									if(currentFileId != nextPos.FileId) {
										if(!DataManager.ContainsDbFile(LocalArchiveId, nextPos.FileId)) {
											Gardalor.RealTimeFrameProviding.RawFrameWrapper[] resultFrames = new Gardalor.RealTimeFrameProviding.RawFrameWrapper[index];
											Gardalor.Archiving.FrameLink[] resultLinks = new Gardalor.Archiving.FrameLink[index];
											if(forward) {
												System.Array.Copy(frames, 0, resultFrames, 0, index);
												System.Array.Copy(links, 0, resultLinks, 0, index);
											} else {
												System.Array.Copy(frames, count - index, resultFrames, 0, index);
												System.Array.Copy(links, count - index, resultLinks, 0, index);
											}
											frames = resultFrames;
											links = resultLinks;
											return index;
										}
										currentFileId = nextPos.FileId;
									}
									// A missing header stops the scan at the last candidate. If
									// there is none, current becomes null and the next read
									// returns the collected frames.
									ArchiveCommon.ArchiveHeaderRecord nextHeader = GetFrameInfo(nextPos);
									if(nextHeader == null) {
										current = candidate;
										break;
									}
									// Elapsed time is measured in the direction of travel, so it
									// is positive both forward and backward.
									double elapsedMs = forward ? (nextHeader.Timestamp - startTime).TotalMilliseconds : (startTime - nextHeader.Timestamp).TotalMilliseconds;
									double frameIntervalMs = 1000.0 / _frameRate * speed;
									if(candidate != null && elapsedMs > frameIntervalMs) {
										// At speed 5 or more the scan keeps going past the
										// interval while the gap is under 3 intervals and fewer
										// than speed * 0.75 headers have been read. For example,
										// at speed 8 (interval ≈ 266.7 ms) it continues while the
										// gap is under 800 ms and iterations are under 6.
										if(!(speed >= 5.0 && elapsedMs < 3.0 * frameIntervalMs && iterations < speed * 0.75)) {
											current = candidate;
											break;
										}
									}
									header = nextHeader;
									if(!ArchiveCommon.EncodingFormatHelper.IsDependentFormat(header.EncodingFormat)) {
										candidate = nextPos;
									}
								}
							}
						}
					}
					ArchiveCommon.ArchiveItem item = GetFrameWrapper(current);
					if(item == null || item.Header == null) {
						Gardalor.RealTimeFrameProviding.RawFrameWrapper[] resultFrames = new Gardalor.RealTimeFrameProviding.RawFrameWrapper[index];
						Gardalor.Archiving.FrameLink[] resultLinks = new Gardalor.Archiving.FrameLink[index];
						if(forward) {
							System.Array.Copy(frames, 0, resultFrames, 0, index);
							System.Array.Copy(links, 0, resultLinks, 0, index);
						} else {
							System.Array.Copy(frames, count - index, resultFrames, 0, index);
							System.Array.Copy(links, count - index, resultLinks, 0, index);
						}
						frames = resultFrames;
						links = resultLinks;
						return index;
					}
					if(current != null) {
						if(forward) {
							frames[index] = item.Frame;
							links[index] = new Gardalor.Archiving.FrameLink(item.Header.SourceId, item.Frame.TimeStamp, current.ToByteArray());
							current = item.Header.Next;
						} else {
							frames[count - index - 1] = item.Frame;
							links[count - index - 1] = new Gardalor.Archiving.FrameLink(item.Header.SourceId, item.Frame.TimeStamp, current.ToByteArray());
							current = item.Header.Previous;
						}
						index++;
					}
				}
				return count;
			}
			catch(Exception e) {
				ArchiveCommon.LogManager.LogException(e, "Error reading the frame of the frame forward.");
				frames = null;
				links = null;
				return 0;
			}
		}
		/// <summary>
		/// Walks from forwardStart along Next links, or from backwardStart along Previous links if
		/// forwardStart is null. It returns the frame whose timestamp is closest to time within
		/// maxSteps headers, or null.
		/// </summary>
		protected Gardalor.Archiving.FrameLink FindNearestLink(Gardalor.Archiving.ArchivePos forwardStart, Gardalor.Archiving.ArchivePos backwardStart, DateTime time, int maxSteps) {
			try {
				if(forwardStart == null && backwardStart == null) {
					return null;
				}
				Gardalor.Archiving.ArchivePos next;
				bool forward;
				// forwardStart takes priority when both starts are given; the other start is then
				// ignored.
				if(forwardStart != null) {
					next = forwardStart;
					forward = true;
				} else {
					next = backwardStart;
					forward = false;
				}
				Gardalor.Archiving.ArchivePos currentPos = next;
				Gardalor.Archiving.ArchivePos bestPos = null;
				// The best time starts at the minimum date, so any real frame is closer than this
				// placeholder.
				DateTime bestTime = ArchiveCommon.TimeHelper.MinDateTime;
				ArchiveCommon.ArchiveHeaderRecord best = null;
				Guid currentFileId = Guid.Empty;
				for(int step = 0; step < maxSteps; step++) {
					if(currentFileId != next.FileId) {
						if(!DataManager.ContainsDbFile(LocalArchiveId, next.FileId)) {
							if(best == null) {
								return null;
							}
							return new Gardalor.Archiving.FrameLink(best.SourceId, best.Timestamp, bestPos.ToByteArray());
						}
						currentFileId = next.FileId;
					}
					ArchiveCommon.ArchiveHeaderRecord header = GetFrameInfo(next);
					// An unreadable header or an empty source id ends the walk with the best frame
					// so far.
					if(header == null || header.SourceId == Guid.Empty) {
						return best == null ? null : new Gardalor.Archiving.FrameLink(best.SourceId, best.Timestamp, bestPos.ToByteArray());
					}
					next = forward ? header.Next : header.Previous;
					// The last frame of a chain is returned as it is, even if an earlier frame was
					// closer.
					if(next == null) {
						return new Gardalor.Archiving.FrameLink(header.SourceId, header.Timestamp, currentPos.ToByteArray());
					}
					// An exact timestamp match returns at once.
					if(header.Timestamp == time) {
						return new Gardalor.Archiving.FrameLink(header.SourceId, header.Timestamp, currentPos.ToByteArray());
					}
					// Once the walk passes time, the first frame beyond it is compared with the
					// best frame before it, and the earlier one wins only if strictly closer. For
					// example, with a target of :05, frames at :04 and :06 are both 1 s away, so
					// :06 is returned.
					if((forward && header.Timestamp > time) || (!forward && header.Timestamp < time)) {
						if(Math.Abs((header.Timestamp - time).Ticks) > Math.Abs((bestTime - time).Ticks)) {
							if(best == null) {
								return new Gardalor.Archiving.FrameLink(header.SourceId, header.Timestamp, currentPos.ToByteArray());
							}
							return new Gardalor.Archiving.FrameLink(best.SourceId, best.Timestamp, bestPos.ToByteArray());
						}
						return new Gardalor.Archiving.FrameLink(header.SourceId, header.Timestamp, currentPos.ToByteArray());
					}
					// Before time is reached, a frame farther away than the best one ends the walk
					// with the best.
					if(Math.Abs((header.Timestamp - time).Ticks) > Math.Abs((bestTime - time).Ticks)) {
						if(best == null) {
							return null;
						}
						return new Gardalor.Archiving.FrameLink(best.SourceId, best.Timestamp, bestPos.ToByteArray());
					}
					// Otherwise this frame becomes the best, and currentPos moves to the next
					// position to keep pace with header.
					best = header;
					bestPos = currentPos;
					currentPos = next;
					bestTime = header.Timestamp;
				}
				if(best == null) {
					return null;
				}
				return new Gardalor.Archiving.FrameLink(best.SourceId, best.Timestamp, bestPos.ToByteArray());
			}
			catch(Exception e) {
				ArchiveCommon.LogManager.LogException(e, "Error reading the frame of the frame forward.");
				return null;
			}
		}
		/// <summary>
		/// Reads one main frame plus the frames it needs for decoding and up to count - 1 frames
		/// following it in the read direction. Frames are laid out oldest first, and mainIndex
		/// gives the main frame's slot. The main frame is first found by skipping offset frames,
		/// then optionally by seeking a key frame.
		/// </summary>
		protected int ReadFrameWithDependencies(Gardalor.Archiving.ArchivePos position, int offset, int count, bool forward, Gardalor.RealTimeFrameProviding.RawFrameWrapper[] cachedFrames, Gardalor.Archiving.FrameLink[] cachedLinks, bool seekKeyFrame, out int mainIndex, out Gardalor.RealTimeFrameProviding.RawFrameWrapper[] frames, out Gardalor.Archiving.FrameLink[] links) {
			try {
				frames = null;
				links = null;
				mainIndex = 0;
				Gardalor.Archiving.ArchivePos current = position;
				Guid currentFileId = Guid.Empty;
				bool direction = forward;
				if(offset < 0) {
					offset = -offset;
					direction = !direction;
				}
				for(int step = 0; step < offset; step++) {
					if(current == null) {
						return 0;
					}
					if(currentFileId != current.FileId) {
						if(!DataManager.ContainsDbFile(LocalArchiveId, current.FileId)) {
							return 0;
						}
						currentFileId = current.FileId;
					}
					ArchiveCommon.ArchiveHeaderRecord header = GetFrameInfo(current);
					if(header == null) {
						return 0;
					}
					current = direction ? header.Next : header.Previous;
				}
				if(current == null) {
					return 0;
				}
				// With seekKeyFrame, the search steps in the skip direction until it finds an
				// intra-only or self-contained format. After 401 misses it gives up with 0.
				int attempts = 0;
				ArchiveCommon.ArchiveItem item = null;
				do {
					if(current == null) {
						return 0;
					}
					if(currentFileId != current.FileId) {
						if(!DataManager.ContainsDbFile(LocalArchiveId, current.FileId)) {
							return 0;
						}
						currentFileId = current.FileId;
					}
					item = GetFrameWrapper(current);
					if(item == null || item.Header == null) {
						return 0;
					}
					Gardalor.FrameEncodingFormats format = item.Header.EncodingFormat;
					if(!seekKeyFrame || ArchiveCommon.EncodingFormatHelper.IsIntraOnlyFormat(format) || ArchiveCommon.EncodingFormatHelper.IsSelfContainedFormat(format)) {
						break;
					}
					current = direction ? item.Header.Next : item.Header.Previous;
					attempts++;
				}
				while(attempts <= 400);
				if(attempts > 400) {
					return 0;
				}
				int dependencyCount = 0;
				Gardalor.RealTimeFrameProviding.RawFrameWrapper[] dependencyFrames = null;
				Gardalor.Archiving.FrameLink[] dependencyLinks = null;
				int followingCount = 0;
				Gardalor.RealTimeFrameProviding.RawFrameWrapper[] followingFrames = null;
				Gardalor.Archiving.FrameLink[] followingLinks = null;
				if(forward) {
					// A main frame with a previous frame id needs exactly DependenciesCount
					// earlier frames; any shortfall returns 0.
					if(item.Frame.PrevFrameId != null) {
						if(item.Header.Previous == null) {
							return 0;
						}
						// The caller's cached dependencies are reused only if they have the same
						// length and their last frame is the one this frame references.
						if(cachedFrames != null && cachedLinks != null && cachedFrames.Length == item.Frame.DependenciesCount && cachedFrames.Last() != null && cachedFrames.Last().Id == item.Frame.PrevFrameId) {
							dependencyFrames = cachedFrames;
							dependencyLinks = cachedLinks;
							dependencyCount = dependencyFrames.Length;
						} else {
							dependencyCount = ReadFrames(item.Header.Previous, 0, item.Frame.DependenciesCount, false, out dependencyFrames, out dependencyLinks);
							if(dependencyCount != item.Frame.DependenciesCount) {
								return 0;
							}
						}
						// Forward layout is [dependencies, main, following]. For example, 2
						// dependencies and count 3 give 5 frames with the main frame at 2.
						mainIndex = dependencyCount;
					}
					if(count > 1 && item.Header.Next != null) {
						followingCount = ReadFrames(item.Header.Next, 0, count - 1, true, out followingFrames, out followingLinks);
					}
				} else {
					// Backward, the count - 1 frames before the main frame are read, oldest first.
					if(count > 1 && item.Header.Previous != null) {
						followingCount = ReadFrames(item.Header.Previous, 0, count - 1, false, out followingFrames, out followingLinks);
					}
					if(followingCount > 0 && followingFrames != null) {
						// If the oldest of those frames depends on earlier ones, its dependencies
						// are read ending one step before it.
						if(followingFrames[0].PrevFrameId != null) {
							dependencyCount = ReadFrames(new Gardalor.Archiving.ArchivePos(followingLinks[0].PhysicLink), 1, followingFrames[0].DependenciesCount, false, out dependencyFrames, out dependencyLinks);
							if(dependencyCount != followingFrames[0].DependenciesCount) {
								return 0;
							}
						}
					}
					// Backward layout is [dependencies, preceding frames, main]. For example, 2
					// dependencies and 3 preceding frames put the main frame at 5 of 6.
					mainIndex = followingCount + dependencyCount;
				}
				frames = new Gardalor.RealTimeFrameProviding.RawFrameWrapper[dependencyCount + 1 + followingCount];
				links = new Gardalor.Archiving.FrameLink[dependencyCount + 1 + followingCount];
				if(dependencyCount > 0) {
					System.Array.Copy(dependencyFrames, 0, frames, 0, dependencyCount);
					System.Array.Copy(dependencyLinks, 0, links, 0, dependencyCount);
				}
				frames[mainIndex] = item.Frame;
				links[mainIndex] = new Gardalor.Archiving.FrameLink(item.Header.SourceId, item.Frame.TimeStamp, current.ToByteArray());
				if(followingCount > 0) {
					// Following frames go right after the main frame when reading forward, and
					// right after the dependencies when reading backward.
					int followingStart = forward ? mainIndex + 1 : dependencyCount;
					System.Array.Copy(followingFrames, 0, frames, followingStart, followingCount);
					System.Array.Copy(followingLinks, 0, links, followingStart, followingCount);
				}
				return frames.Length;
			}
			catch(Exception e) {
				ArchiveCommon.LogManager.LogException(e, "Error reading the frame of the frame forward.");
				frames = null;
				links = null;
				mainIndex = 0;
				return 0;
			}
		}
		/// <summary>
		/// Returns null for a null position or an unknown file; otherwise it reads the full item at
		/// the file offset, decoding it with the frame decoding service.
		/// </summary>
		public ArchiveCommon.ArchiveItem GetFrameWrapper(Gardalor.Archiving.ArchivePos position) {
			try {
				if(position == null) {
					return null;
				}
				ArchiveFileBase dbFile = DataManager.FindDbFile(position.FileId);
				return dbFile?.ReadItemAt(_frameDecodingService, position.FilePos);
			}
			catch(Exception e) {
				ArchiveCommon.LogManager.LogException(e, "");
				return null;
			}
		}
		/// <summary>
		/// Same lookup as GetFrameWrapper but reads only the header record at the offset, which the
		/// link-walking code uses to follow Next and Previous.
		/// </summary>
		public ArchiveCommon.ArchiveHeaderRecord GetFrameInfo(Gardalor.Archiving.ArchivePos position) {
			try {
				if(position == null) {
					return null;
				}
				ArchiveFileBase dbFile = DataManager.FindDbFile(position.FileId);
				return dbFile?.ReadHeaderAt(position.FilePos);
			}
			catch(Exception e) {
				ArchiveCommon.LogManager.LogException(e, "");
				return null;
			}
		}
		/// <summary>
		/// Takes the earliest first-frame time of the channel across video, tags, sound and
		/// structured-text data.
		/// </summary>
		public bool HasDataBefore(Guid channelId, DateTime time) {
			ArchiveCommon.ArchiveInfo2 archiveInfo = GetArchiveCollection();
			DateTime? videoTime = archiveInfo.GetFirstFrameTime(channelId, Gardalor.NewArchive.ArchiveTypes.Video, Gardalor.NewArchive.MediaTypes.Frames);
			DateTime? tagsTime = archiveInfo.GetFirstFrameTime(channelId, Gardalor.NewArchive.ArchiveTypes.TagsData, Gardalor.NewArchive.MediaTypes.Frames);
			DateTime? soundTime = archiveInfo.GetFirstFrameTime(channelId, Gardalor.NewArchive.ArchiveTypes.Sound, Gardalor.NewArchive.MediaTypes.Frames);
			DateTime? textTime = archiveInfo.GetFirstFrameTime(channelId, Gardalor.NewArchive.ArchiveTypes.StructuredTextData, Gardalor.NewArchive.MediaTypes.Frames);
			DateTime? earliest = ArchiveCommon.TimeHelper.MinTime(videoTime, tagsTime);
			earliest = ArchiveCommon.TimeHelper.MinTime(earliest, soundTime);
			earliest = ArchiveCommon.TimeHelper.MinTime(earliest, textTime);
			// When IsTimeSynced is false the answer is always true. Otherwise a channel with no
			// data gives false, and data gives whether the earliest time is before time.
			return !IsTimeSynced() ? true : (!earliest.HasValue ? false : !(earliest >= time));
		}
		public ArchiveCommon.IArchiveSyncTarget CreateReaderTask(Guid id, ArchiveCommon.ArchiveFramesStream stream) {
			return new ArchiveRecorder(id, stream);
		}
		public ArchiveCommon.IArchiveSyncTarget CreateReplicationTask(Guid id, ArchiveCommon.ArchiveFramesStream stream, Gardalor.NewArchive.ArchiveTypes archiveType, Gardalor.Config.ReplicationSheduler scheduler) {
			return new ReplicationSynchronizer(id, stream, archiveType, scheduler);
		}
		/// <summary>
		/// True before StartArchiving, because the tracker is still null.
		/// </summary>
		public bool IsTimeSynced() {
			var tracker = _spaceTracker;
			return tracker is null || tracker.GetIsFull();
		}
		/// <summary>
		/// Falls back to the current UTC time until StartArchiving creates the tracker.
		/// </summary>
		public DateTime CurrentTime() {
			var tracker = _spaceTracker;
			return tracker is null ? DateTime.UtcNow : tracker.GetLastCheckTime();
		}
		/// <summary>
		/// The field is read once into a local, and an empty collection stands in until
		/// StartArchiving sets the catalog.
		/// </summary>
		public ArchiveCommon.ArchiveInfo2 GetArchiveCollection() {
			var catalog = _catalog;
			return catalog is null ? new ArchiveCommon.ArchiveInfo2(new List<ArchiveCommon.ArchiveRange>()) : catalog.GetInfo();
		}
		/// <summary>
		/// Requires StartArchiving to have set _catalog.
		/// </summary>
		public ArchiveCommon.ILayerSource<ArchiveCommon.ArchiveKey> GetEventReader(ArchiveCommon.ArchiveKey key) {
			return _catalog.GetIndex(key, true);
		}
		public ArchiveCommon.IRawFramesSource CreateFrameReader(ArchiveCommon.ArchiveStream stream, ArchiveCommon.ArchiveKey key) {
			return new RawFramesStream(_frameDecodingService, stream, key);
		}
		/// <summary>
		/// A null link returns 0. The link's physical bytes are turned back into a file position
		/// before reading.
		/// </summary>
		public int ReadFramesForward(Gardalor.Archiving.FrameLink link, int offset, int count, bool forward, bool skipFrames, double speed, bool keyFramesOnly, out Gardalor.RealTimeFrameProviding.RawFrameWrapper[] frames, out Gardalor.Archiving.FrameLink[] links) {
			frames = null;
			links = null;
			try {
				if(link != null) {
					Gardalor.Archiving.ArchivePos position = new Gardalor.Archiving.ArchivePos(link.PhysicLink);
					int readCount = ReadFramesWithSkip(position, offset, count, forward, skipFrames, speed, keyFramesOnly, out Gardalor.RealTimeFrameProviding.RawFrameWrapper[] readFrames, out Gardalor.Archiving.FrameLink[] readLinks);
					frames = readFrames;
					links = readLinks;
					return readCount;
				}
				return 0;
			}
			catch(Exception e) {
				ArchiveCommon.LogManager.LogException(e, "Error when loading frames from the archive.");
				return 0;
			}
		}
		/// <summary>
		/// The count returned is the length of the frames array, so a null link or a failed read
		/// gives 0.
		/// </summary>
		public int ReadFramesWithDependencies(Gardalor.Archiving.FrameLink link, int offset, int count, bool forward, Gardalor.RealTimeFrameProviding.RawFrameWrapper[] cachedFrames, Gardalor.Archiving.FrameLink[] cachedLinks, bool seekKeyFrame, out int mainIndex, out Gardalor.RealTimeFrameProviding.RawFrameWrapper[] frames, out Gardalor.Archiving.FrameLink[] links) {
			mainIndex = 0;
			try {
				_ = ReadFrameWithDependencies(new Gardalor.Archiving.ArchivePos(link.PhysicLink), offset, count, forward, cachedFrames, cachedLinks, seekKeyFrame, out mainIndex, out frames, out links);
			} catch(Exception e) {
				ArchiveCommon.LogManager.LogException(e, "");
				frames = null;
				links = null;
			}
			return frames == null ? 0 : frames.Length;
		}
		/// <summary>
		/// Finds the first readable frame for the channel at or after time (forward), or at or
		/// before it (backward). Drive parts and their database files are visited in listed order,
		/// reversed for backward.
		/// </summary>
		private ArchiveCommon.ArchiveHeaderRecord FindFrameInfo(Guid channelId, DateTime time, bool forward, Gardalor.FrameTypes frameType, out Gardalor.Archiving.ArchivePos position) {
			position = null;
			try {
				List<Gardalor.Archiving.ArchiveLogicDrivePart> configLogicDrives = DataManager.ListDriveParts();
				if(configLogicDrives != null) {
					if(!forward) {
						configLogicDrives.Reverse();
					}
					foreach(Gardalor.Archiving.ArchiveLogicDrivePart configLogicDrive in configLogicDrives) {
						try {
							List<ArchiveFileBase> databaseInfos = DataManager.GetDbFilesForPart(configLogicDrive.Id);
							if(databaseInfos != null) {
								if(!forward) {
									databaseInfos.Reverse();
								}
								foreach(ArchiveFileBase databaseInfo in databaseInfos) {
									// Forward, a file is used only if its last frame is at or
									// after time.
									if(forward) {
										try {
											DateTime? firstTime = databaseInfo.Header.GetFirstIndependentFrameDateTime(channelId, frameType);
											DateTime? lastTime = databaseInfo.Header.GetLastFrameDateTime(channelId, frameType);
											if(firstTime != null && lastTime != null && lastTime >= time) {
												// If the file's range contains time, the database
												// gives the exact link. When the database returns
												// nothing usable, the search moves on to the next
												// file.
												if(firstTime <= time) {
													try {
														if(_search.TryFindDbLink(LocalArchiveId, channelId, time, forward, frameType, out Gardalor.Archiving.DbLink dbLink) && dbLink != null) {
															position = new Gardalor.Archiving.ArchivePos(dbLink.FileId, dbLink.FilePos);
															ArchiveCommon.ArchiveHeaderRecord header = GetFrameInfo(position);
															if(header != null) {
																return header;
															}
														}
														continue;
													}
													catch(Exception e) {
														ArchiveCommon.LogManager.LogException(e, "");
														continue;
													}
												}
												// A file that starts after time gives its first
												// independent frame. For example, with files
												// 08:00–09:00 and 09:30–10:30 and time 09:15, the
												// second file's 09:30 frame is returned.
												long? firstPos = databaseInfo.Header.GetFirstIndependentFramePosition(channelId, frameType);
												if(firstPos != null) {
													position = new Gardalor.Archiving.ArchivePos(databaseInfo.GetFileId(), (long)firstPos);
													ArchiveCommon.ArchiveHeaderRecord header = GetFrameInfo(position);
													if(header != null) {
														return header;
													}
												}
											}
										}
										catch(Exception e) {
											ArchiveCommon.LogManager.LogException(e, "");
											continue;
										}
									} else {
										try {
											DateTime? firstTime = databaseInfo.Header.GetFirstIndependentFrameDateTime(channelId, frameType);
											DateTime? lastTime = databaseInfo.Header.GetLastFrameDateTime(channelId, frameType);
											// Backward mirrors this: the file must start at or
											// before time. A file that contains time asks the
											// database, and a file that ends before time gives its
											// last frame.
											if(firstTime != null && lastTime != null && firstTime <= time) {
												if(lastTime >= time) {
													try {
														if(_search.TryFindDbLink(LocalArchiveId, channelId, time, forward, frameType, out Gardalor.Archiving.DbLink dbLink) && dbLink != null) {
															position = new Gardalor.Archiving.ArchivePos(dbLink.FileId, dbLink.FilePos);
															ArchiveCommon.ArchiveHeaderRecord header = GetFrameInfo(position);
															if(header != null) {
																return header;
															}
														}
														continue;
													}
													catch(Exception e) {
														ArchiveCommon.LogManager.LogException(e, "");
														continue;
													}
												}
												long? lastPos = databaseInfo.Header.GetLastFramePosition(channelId, frameType);
												if(lastPos != null) {
													position = new Gardalor.Archiving.ArchivePos(databaseInfo.GetFileId(), (long)lastPos);
													ArchiveCommon.ArchiveHeaderRecord header = GetFrameInfo(position);
													if(header != null) {
														return header;
													}
												}
											}
										}
										catch(Exception e) {
											ArchiveCommon.LogManager.LogException(e, "");
										}
									}
								}
							}
						}
						catch(Exception e) {
							ArchiveCommon.LogManager.LogException(e, "");
						}
					}
				}
			}
			catch(Exception e) {
				ArchiveCommon.LogManager.LogException(e, "");
			}
			return null;
		}

		/// <summary>
		/// Returns null when nothing is found; the link is built from the found header and
		/// position.
		/// </summary>
		public Gardalor.Archiving.FrameLink FindNextLink(Guid channelId, DateTime time, bool forward, Gardalor.FrameTypes frameType) {
			try {
				Gardalor.Archiving.ArchivePos position;
				ArchiveCommon.ArchiveHeaderRecord header = FindFrameInfo(channelId, time, forward, frameType, out position);
				return header == null ? null : new Gardalor.Archiving.FrameLink(header.SourceId, header.Timestamp, position.ToByteArray());
			} catch(Exception e) {
				ArchiveCommon.LogManager.LogException(e, "Error when receiving the following link.");
			}
			return null;
		}
		/// <summary>
		/// The header is located by the link's physical position, or by time search if that
		/// position no longer reads. The result is the adjacent frame in the requested direction.
		/// </summary>
		public Gardalor.Archiving.FrameLink FindFollowingLink(Gardalor.Archiving.FrameLink link, Gardalor.FrameTypes frameType, bool forward, bool accurate) {
			try {
				if(link == null) {
					return null;
				}
				ArchiveCommon.ArchiveHeaderRecord header = GetFrameInfo(new Gardalor.Archiving.ArchivePos(link.PhysicLink));
				if(header == null) {
					Gardalor.Archiving.ArchivePos foundPosition;
					header = FindFrameInfo(link.Srcid, link.Timestmp, forward, frameType, out foundPosition);
					if(header == null) {
						return null;
					}
				}
				ArchiveCommon.ArchiveHeaderRecord nextHeader = null;
				Gardalor.Archiving.ArchivePos nextPos = forward ? header.Next : header.Previous;
				if(nextPos != null) {
					nextHeader = GetFrameInfo(nextPos);
				}
				if(nextHeader == null) {
					// When the chain link is missing or unreadable, it searches again from one
					// tick past the current frame's timestamp, so the same frame is not found
					// again.
					nextHeader = FindFrameInfo(link.Srcid, forward ? header.Timestamp.AddTicks(1) : header.Timestamp.AddTicks(-1), forward, frameType, out nextPos);
				}
				return (nextHeader == null || nextPos == null) ? null : new Gardalor.Archiving.FrameLink(nextHeader.SourceId, nextHeader.Timestamp, nextPos.ToByteArray());
			} catch(Exception e) {
				ArchiveCommon.LogManager.LogException(e, "Error when receiving the following link.");
			}
			return null;
		}
		/// <summary>
		/// Returns the frame link nearest to time for the channel. With roughForward set it takes a
		/// single database lookup in that direction. With null it runs an accurate search that
		/// refines a database hit by walking frames. Without the database it walks from the first
		/// independent frame of the matching file.
		/// </summary>
		public Gardalor.Archiving.FrameLink FindLinkNearestToTime(Guid channelId, DateTime time, bool? roughForward, Gardalor.FrameTypes frameType) {
			ArchiveCommon.LogManager.GetLogger("ArchiveServerSelects").Info($"la FindLinkNearestToTime start: srcId={channelId}, time={time.ToString(ArchiveCommon.TimeFormats.Precise)}, searchType={(roughForward != null ? (roughForward.GetValueOrDefault() == true ? "rough only forward" : "rough only backward") : "accurate")}, frameType={frameType}");
			// Channels without a recorded last frame position return null without any search.
			if(DataManager.GetLastFramePosition(channelId, frameType) != null) {
				if(roughForward == null) {
					if(_useDatabase) {
						// The backward lookup runs only when the forward one finds nothing.
						bool foundForward = _search.TryFindDbLink(LocalArchiveId, channelId, time, true, frameType, out Gardalor.Archiving.DbLink forwardLink);
						Gardalor.Archiving.DbLink backwardLink = null;
						bool foundBackward = false;
						if(!foundForward || forwardLink == null) {
							foundBackward = _search.TryFindDbLink(LocalArchiveId, channelId, time, false, frameType, out backwardLink);
						}
						if((!foundForward && !foundBackward) || (forwardLink == null && backwardLink == null)) {
							return null;
						}
						if(backwardLink != null && forwardLink != null && backwardLink.Equals(forwardLink)) {
							ArchiveCommon.LogManager.GetLogger("ArchiveServerSelects").Info($"la FindLinkNearestToTime found (forwLink=backLink), time={backwardLink.timestmp.ToString(ArchiveCommon.TimeFormats.Precise)}: srcId={channelId}, time={time.ToString(ArchiveCommon.TimeFormats.Precise)}, searchType={"accurate"}, frameType={frameType}");
							return new Gardalor.Archiving.FrameLink(backwardLink.srcid, backwardLink.timestmp, Gardalor.Archiving.ArchivePos.GetBytesFromPos(backwardLink.FileId, backwardLink.FilePos));
						}
						// Only one of the two links can be set at this point. From a backward link
						// the walk goes forward toward time, and from a forward link it goes
						// backward, for up to 1000 frames.
						Gardalor.Archiving.FrameLink link = FindNearestLink(backwardLink, forwardLink, time, 1000);
						if(link == null) {
							ArchiveCommon.LogManager.GetLogger("ArchiveServerSelects").Info($"la FindLinkNearestToTime ReadFrameLinkByTime: srcId={channelId}, time={time.ToString(ArchiveCommon.TimeFormats.Precise)}, searchType={"accurate"}, frameType={frameType}");
							// If that walk gives nothing, it retries walking backward from the
							// forward link, and then falls back to FindNextLink going forward.
							link = FindNearestLink(null, forwardLink, time, 1000);
							if(link == null) {
								ArchiveCommon.LogManager.GetLogger("ArchiveServerSelects").Info($"la FindLinkNearestToTime TryGetNextFrameLink: srcId={channelId}, time={time.ToString(ArchiveCommon.TimeFormats.Precise)}, searchType={"accurate"}, frameType={frameType}");
								link = FindNextLink(channelId, time, true, frameType);
							}
						}
						ArchiveCommon.LogManager.GetLogger("ArchiveServerSelects").Info(link != null ? $"la FindLinkNearestToTime found, time={link.Timestmp.ToString(ArchiveCommon.TimeFormats.Precise)}: srcId={channelId}, time={time.ToString(ArchiveCommon.TimeFormats.Precise)}, searchType={"accurate"}, frameType={frameType}" : $"la FindLinkNearestToTime not found: srcId={channelId}, time={time.ToString(ArchiveCommon.TimeFormats.Precise)}, searchType={"accurate"}, frameType={frameType}");
						return link;
					} else {
						// Without the database, the walk may take up to 1,000,000 frames from the
						// start of the file that holds the frame.
						ArchiveFileBase dbFile = DataManager.FindDbFileForFrame(LocalArchiveId, channelId, time, true, frameType);
						if(dbFile != null && dbFile.Header != null) {
							if(dbFile.Header.MinDateTime != null) {
								long? firstPosition = dbFile.Header.GetFirstIndependentFramePosition(channelId, frameType);
								if(firstPosition != null) {
									return FindNearestLink(new Gardalor.Archiving.ArchivePos(dbFile.GetFileId(), (long)firstPosition), null, time, 1000000);
								}
							}
						}
					}
				} else {
					if(_useDatabase) {
						if(!_search.TryFindDbLink(LocalArchiveId, channelId, time, (bool)roughForward, frameType, out Gardalor.Archiving.DbLink dbLink) || dbLink == null) {
							return null;
						}
						return new Gardalor.Archiving.FrameLink(dbLink.srcid, dbLink.timestmp, Gardalor.Archiving.ArchivePos.GetBytesFromPos(dbLink.FileId, dbLink.FilePos));
					} else {
						ArchiveFileBase dbFile = DataManager.FindDbFileForFrame(LocalArchiveId, channelId, time, true, frameType);
						if(dbFile != null && dbFile.Header != null) {
							if(dbFile.Header.MinDateTime != null) {
								long? firstPosition = dbFile.Header.GetFirstIndependentFramePosition(channelId, frameType);
								if(firstPosition != null) {
									return FindNearestLink(new Gardalor.Archiving.ArchivePos(dbFile.GetFileId(), (long)firstPosition), null, time, 1000000);
								}
							}
						}
					}
				}
			} else {
				ArchiveCommon.LogManager.GetLogger("ArchiveServerSelects").Info($"lo FindLinkNearestToTime no any link: srcId={channelId}, time={time.ToString(ArchiveCommon.TimeFormats.Precise)}, searchType={(roughForward != null ? (roughForward.GetValueOrDefault() == true ? "rough only forward" : "rough only backward") : "accurate")}, frameType={frameType}");
			}
			return null;
		}
		/// <summary>
		/// Returns null when the database is off or the lookup yields no links. Each link's
		/// physical bytes come from the database link itself.
		/// </summary>
		public List<Gardalor.Archiving.FrameLink> GetFrameLinks(Guid channelId, DateTime time, bool forward, int count, Gardalor.FrameTypes frameType) {
			if(_useDatabase && _search.FindDbLinks(LocalArchiveId, channelId, time, forward, count, frameType, out var dbLinks) > 0 && dbLinks != null) {
				List<Gardalor.Archiving.FrameLink> links = new List<Gardalor.Archiving.FrameLink>();
				foreach(Gardalor.Archiving.DbLink dbLink in dbLinks) {
					links.Add(new Gardalor.Archiving.FrameLink(dbLink.srcid, dbLink.timestmp, dbLink.ToByteArray()));
				}
				return links;
			}
			return null;
		}
		/// <summary>
		/// The tuple expression assigns null to the out parameter and yields 0 in one expression
		/// when no coordinator exists.
		/// </summary>
		public int SearchFrameParts(List<Guid> channelIds, Gardalor.Archiving.InteractiveSearch.InteractiveSearchParams searchParams, Gardalor.NewArchive.ArchiveTypes archiveType, out List<Gardalor.Archiving.FramePartLink> links) {
			return _search != null ? _search.FindFaceDetectedLinks(LocalArchiveId, channelIds, searchParams, archiveType, out links) : (links = null, 0).Item2;
		}
		public int GetVideoFragments(Guid channelId, DateTime from, DateTime to, int maxCount, out Gardalor.Archiving.VideoFragment[] fragments) {
			// Guarded by _useDatabase rather than a null check on _search.
			return _useDatabase ? _search.FindVideoFragments(LocalArchiveId, channelId, from, to, maxCount, out fragments) : (fragments = null, 0).Item2;
		}
		public int FindUnifiedLogEvents(Gardalor.Archiving.FindUnifiedLogEventsOptions options, out List<Gardalor.RealTimeFrameProviding.IArchiveEventWithInitiator> events) {
			return _search.FindUnifiedLogEvents(options, out events);
		}
		public int FindSpecialEvents(Gardalor.Archiving.FindSpecialEventsOptions options, out List<Gardalor.RealTimeFrameProviding.IArchiveEvent> events) {
			return _search.FindSpecialEvents(options, out events);
		}
		public int SearchInteractiveFrameParts(List<Guid> channelIds, Gardalor.Archiving.InteractiveSearch.InteractiveSearchParams searchParams, Gardalor.NewArchive.ArchiveTypes archiveType, out List<Gardalor.Archiving.FramePartLink> links) {
			return _search != null ? _search.FindInteractiveLinks(LocalArchiveId, channelIds, searchParams, archiveType, out links) : (links = null, 0).Item2;
		}
		public int FindFramePart(Guid channelId, Guid partId, DateTime time, bool forward, bool exact, Gardalor.NewArchive.ArchiveTypes archiveType, out Gardalor.Archiving.FramePartLink link) =>
			_search != null ? _search.FindFirstLink(LocalArchiveId, channelId, partId, time, forward, exact, archiveType, out link) : (link = null, 0).Item2;
		/// <summary>
		/// The earliest time known to DataManager and to the catalog across all registered
		/// channels.
		/// </summary>
		public DateTime? GetArchiveTimeRange() {
			DateTime? dataTime = DataManager.GetEarliestDataTime();
			var configChannelIds = DataManager.GetChannelIds();
			DateTime? catalogTime = GetArchiveCollection().GetMinTime(configChannelIds);
			return ArchiveCommon.TimeHelper.MinTime(dataTime, catalogTime);
		}
		public ArchiveStatisticHandler ArchiveStatisticHandler => new ArchiveStatisticHandler(this);
		/// <summary>
		/// 0 before StartArchiving creates the catalog.
		/// </summary>
		public long GetChannelSize(Guid channelId) {
			var catalog = _catalog;
			return catalog == null ? 0 : catalog.GetInfo().GetTotalSize(new[] { channelId });
		}
		/// <summary>
		/// The catalog bytes are converted with integer division, so 3,500,000 bytes add 3 MiB to
		/// the drive total.
		/// </summary>
		public long GetTotalSizeMb() {
			long total = Statistics().GetTotalDriveSizeMb();
			var catalog = _catalog;
			if(catalog != null) {
				total += (catalog.GetInfo().GetTotalSize(DataManager.GetChannelIds()) / (1024 * 1024));
			}
			return total;
		}

		/// <summary>
		/// Builds the server summary under _serverInfoLock, or returns the cached one unless
		/// refresh is set. The cached value is returned whatever channelType is asked for. An
		/// exception returns false with serverInfo null.
		/// </summary>
		public bool TryGetServerInfo(bool refresh, Gardalor.Archiving.ArchiveChannelType channelType, out Gardalor.Archiving.ArchiveServerInfo serverInfo) {
			lock(_serverInfoLock) {
				serverInfo = null;
				try {
					if(!refresh && _serverInfo != null) {
						serverInfo = _serverInfo;
					} else {
						List<Gardalor.NewArchive.ArchiveTypes> channelArchiveTypes = new List<Gardalor.NewArchive.ArchiveTypes>();
						channelArchiveTypes.Add(channelType == Gardalor.Archiving.ArchiveChannelType.Camera ? Gardalor.NewArchive.ArchiveTypes.Video : Gardalor.NewArchive.ArchiveTypes.Sound);
						channelArchiveTypes.Add(Gardalor.NewArchive.ArchiveTypes.StructuredTextData);
						var archiveInfo = GetArchiveCollection();
						List<Gardalor.NewArchive.ArchiveTypes> availableTypes = new List<Gardalor.NewArchive.ArchiveTypes>();
						// Each archive type present in any catalog range is listed once.
						foreach(var range in archiveInfo.GetRanges()) {
							Gardalor.NewArchive.ArchiveTypes archiveType = range.Key.ArchiveType;
							if(!availableTypes.Contains(archiveType)) {
								availableTypes.Add(archiveType);
							}
						}
						Gardalor.Archiving.ArchiveServerInfo info = new Gardalor.Archiving.ArchiveServerInfo {
							MinArchiveTime = ArchiveCommon.TimeHelper.MinTime(DataManager.GetEarliestDataTime(), archiveInfo.GetMinTime(DataManager.GetChannelIds())),
							MaxArchiveTime = ArchiveCommon.TimeHelper.MaxTime(DataManager.GetLatestDataTime(), archiveInfo.GetMaxTime()),
							IsErrorInFramesSaving = IsErrorInFramesSaving(),
							IsErrorInDbSaving = IsErrorInDbSaving(),
							IsErrorInAllDrivesCorrupted = IsErrorInAllDrivesCorrupted(),
							AvailableArchiveTypes = availableTypes
						};
						// For each channel of the requested type, DataManager's I-frame and sound
						// times are merged with catalog times. The catalog's Frames media supplies
						// the frame times, and ExtendedFrames supplies the sound times.
						foreach(var channelId in DataManager.GetIdsByChannelType(channelType)) {
							DateTime? firstFrameTime = DataManager.GetFirstFrameTime(LocalArchiveId, channelId, Gardalor.FrameTypes.I_Frame);
							DateTime? firstSoundFrameTime = DataManager.GetFirstFrameTime(LocalArchiveId, channelId, Gardalor.FrameTypes.Sound);
							DateTime? lastFrameTime = DataManager.GetLastFrameTime(channelId, Gardalor.FrameTypes.I_Frame);
							DateTime? lastSoundFrameTime = DataManager.GetLastFrameTime(channelId, Gardalor.FrameTypes.Sound);
							foreach(var archiveType in channelArchiveTypes) {
								firstFrameTime = ArchiveCommon.TimeHelper.MinTime(firstFrameTime, archiveInfo.GetFirstFrameTime(channelId, archiveType, Gardalor.NewArchive.MediaTypes.Frames));
								firstSoundFrameTime = ArchiveCommon.TimeHelper.MinTime(firstSoundFrameTime, archiveInfo.GetFirstFrameTime(channelId, archiveType, Gardalor.NewArchive.MediaTypes.ExtendedFrames));
								lastFrameTime = ArchiveCommon.TimeHelper.MaxTime(lastFrameTime, archiveInfo.GetLastFrameTime(channelId, archiveType, Gardalor.NewArchive.MediaTypes.Frames));
								lastSoundFrameTime = ArchiveCommon.TimeHelper.MaxTime(lastSoundFrameTime, archiveInfo.GetLastFrameTime(channelId, archiveType, Gardalor.NewArchive.MediaTypes.ExtendedFrames));
							}
							var channelInfo = new Gardalor.Archiving.ArchiveChannelInfo(channelId) {
								FirstFrameTime = firstFrameTime,
								FirstSoundFrameTime = firstSoundFrameTime,
								LastFrameTime = lastFrameTime,
								LastSoundFrameTime = lastSoundFrameTime
							};
							info.ChannelsInfo.Add(channelInfo);
						}
						serverInfo = info;
						_serverInfo = info;
					}
					return true;
				} catch(Exception e) {
					ArchiveCommon.LogManager.LogException(e, "");
					return false;
				}
			}
		}
		public Gardalor.NewArchive.ArchiveTypes GetWriteType() =>
			_speedMeter.GetArchiveType();
		/// <summary>
		/// Frames are dropped silently until RunArchiveLoop has found a matching archive drive.
		/// </summary>
		internal void OnFrameSaved(ArchiveCommon.ChunkReader frame) {
			if (_archiveDrivesAvailable) {
				SaveFrame(new ArchiveCommon.FrameSaveRequest(frame));
			}
		}
		
		public ArchiveCommon.ArchiveCounters SaveCounters() => _counters;
		public bool HasDuplicateDrive() => _hasDuplicateDrive;
		public ArchiveCommon.ArchiveCursor Settings() => _archiveQueue;
		/// <summary>
		/// No filtering happens here; SaveEvent decides later whether the event is stored.
		/// </summary>
		public void AddEvent(Gardalor.RealTimeFrameProviding.CoreEvent coreEvent) {
			_eventsQueue.Enqueue(new ArchiveCommon.EventQueueItem(coreEvent));
		}
		public ArchiveCommon.ArchiveFramesStream CreateArchiveTask(Gardalor.NewArchive.ArchiveTypes archiveType, Guid channelId) {
			return new ArchiveFrameSink(archiveType, channelId, this, _frameDecodingService);
		}
		public ArchiveCommon.ArchiveCursor CreateArchiveStatistics() {
			ContainerCatalog catalog = _catalog;
			// The queue size in MiB is estimated at 100 KiB per event: 50 events give 50 * 102400
			// / 1048576 ≈ 4.88, which is truncated to 4.
			ArchiveCommon.ArchiveQueueSizes sizes = new ArchiveCommon.ArchiveQueueSizes(_eventsQueue.Count, (int)(_eventsQueue.Count * (100 * 1024) / 1024.0D / 1024.0D));
			if(catalog != null) {
				sizes.AddContainerStatistics(catalog.CollectStatistics());
			}
			return sizes;
		}
		public Dictionary<Guid, string> GetChannelNames() {
			Dictionary<Guid, string> names = new Dictionary<Guid, string>();
			foreach(var record in _recordIndex.CreateSnapshot().GetEntries()) {
				Guid channelId = record.Key.Media.Id;
				string name = record.Value.Name;
				// Every record of a channel carries the same name from AddChannelLayer, so
				// overwriting keeps one name per channel.
				names[channelId] = name;
			}
			return names;
		}
		/// <summary>
		/// Does nothing before a catalog exists.
		/// </summary>
		public void FlushEvents() {
			_catalog?.Cleanup();
		}
		/// <summary>
		/// Lets a true value through at any time, and any other value only once 30000 ms have
		/// passed since _framesErrorTick.
		/// </summary>
		private bool ShouldUpdateFramesError(bool? value) {
			bool isError = value == true;
			bool expired = ArchiveCommon.TimeHelper.IsElapsed(_framesErrorTick, 30000);
			return isError || expired;
		}
		/// <summary>
		/// Holds the enabled drive lists from the server settings, used as List.FindAll predicates
		/// in RunArchiveLoop.
		/// </summary>
		private sealed class ArchiveLoopState {
			public List<Gardalor.Config.ArchiveDriveSettings> ArchiveDrives;
			public List<Gardalor.Config.ArchiveDriveSettings> DatabaseDrives;

			/// <summary>
			/// True when any enabled archive drive's id equals the logical drive's
			/// ArchiveLogicDriveId.
			/// </summary>
			internal bool HasMatchingArchiveDrive(ArchiveVolume drive) {
				DriveMatchState matchState = new DriveMatchState();
				matchState.Drive = drive;
				return ArchiveDrives.Any(new Func<Gardalor.Config.ArchiveDriveSettings, bool>(matchState.MatchesArchiveDrive));
			}

			internal bool HasMatchingDatabaseDrive(ArchiveVolume drive) {
				DatabaseDriveMatchState matchState = new DatabaseDriveMatchState();
				matchState.Drive = drive;
				return DatabaseDrives.Any(new Func<Gardalor.Config.ArchiveDriveSettings, bool>(matchState.MatchesDatabaseDrive));
			}
		}

		/// <summary>
		/// Captures one logical drive so the comparison can be passed as a Func to Any.
		/// </summary>
		private sealed class DriveMatchState {
			public ArchiveVolume Drive;

			internal bool MatchesArchiveDrive(Gardalor.Config.ArchiveDriveSettings archiveDrive) {
				return archiveDrive.DriveId == Drive.LogicDriveConfig.ArchiveLogicDriveId;
			}
		}
		/// <summary>
		/// Same id comparison as DriveMatchState, used for the database drive list.
		/// </summary>
		private sealed class DatabaseDriveMatchState {
			public ArchiveVolume Drive;

			internal bool MatchesDatabaseDrive(Gardalor.Config.ArchiveDriveSettings databaseDrive) {
				return databaseDrive.DriveId == Drive.LogicDriveConfig.ArchiveLogicDriveId;
			}
		}
	}
}
