/*
 * Loads an archive from a storage drive: it lists every file location on the drive, reads each
 * index file, and matches the index entries against those locations. Plan drives the load and
 * collects results in one LoaderState. That state holds the loaded file pointers, the indexes that
 * referenced each location, the indexes that matched nothing and the trimmed copies of the ones
 * that matched. The background index generator and the optional IndexlessFileRestorer are both
 * built over this state. FileSorter separately reorders a pointer list by file header time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor.NewArchive;
using MacroscopSdk;

namespace ArchiveStorage
{
	class ArchiveLoader : ISyncPlanner
	{
		private readonly IArchiveStorage storageDrive;
		private readonly IFrameQueue archiveIndexGenerator;

		private readonly LoaderState loadedFilesDependencies;
		private readonly IPurgeGate folderIndexGenerator;
		private readonly IHandleTable filesKeeper;
		private readonly bool bLogger;
		/// <summary>
		/// Four bounds give five age buckets; the same classifier is handed to the background index
		/// generator and to the restorer.
		/// </summary>
		private readonly AgeClassifier indexSizes = new AgeClassifier(new List<double> { 30, 90, 365, 730 });

		public ArchiveLoader(IArchiveStorage storageDrive, IPurgeGate folderIndexGenerator,
			IHandleTable filesKeeper, IEventListener cacheManager, bool bLogger)
		{
			if (storageDrive == null)
			{
				throw new ArgumentNullException(nameof(storageDrive));
			}

			if (folderIndexGenerator == null)
			{
				throw new ArgumentNullException(nameof(folderIndexGenerator));
			}

			if (filesKeeper == null)
			{
				throw new ArgumentNullException(nameof(filesKeeper));
			}

			this.storageDrive = storageDrive;
			this.folderIndexGenerator = folderIndexGenerator;
			this.filesKeeper = filesKeeper;
			this.bLogger = bLogger;

			// The state must exist before the generator is built, because the finder is given its
			// fileEntries and loadedIndexes collections, which are still empty here and are filled
			// only when Plan runs.
			loadedFilesDependencies = new LoaderState();
			archiveIndexGenerator = new BackgroundIndexGenerator(this.storageDrive, folderIndexGenerator, 
				new ArchiveIndexFinder(loadedFilesDependencies.fileEntries, loadedFilesDependencies.loadedIndexes),
				this.filesKeeper, cacheManager, indexSizes);
		}

		/// <summary>
		/// storageCacheLoader stays null unless the drive reports storage unavailable after
		/// loading; the returned generator is the one created in the constructor.
		/// </summary>
		public IFrameQueue Plan(IEventListener cacheManager, out List<IntPtr> allLoadedFiles, out IndexlessFileRestorer storageCacheLoader)
		{
			storageCacheLoader = null;

			ISyncController loader = new ExecutionTimeLogger(ArchiveLogs.InfoLog, bLogger);
			MemoryUtil.Collect();
			loader.Start(string.Format("Start downloading archive on the way {0}.", storageDrive.Drive().StoragePath));

			LoadArchive(cacheManager);

			// Indexes that matched no file location are removed from the drive only in this
			// branch.
			if (!storageDrive.IsStorageAvailable())
			{
				RemoveIndexesWithoutFiles();
			}

			// Availability is queried again rather than reused, so the restorer is created only if
			// the drive still reports unavailable after index removal.
			if (!storageDrive.IsStorageAvailable())
			{
				storageCacheLoader = new IndexlessFileRestorer(loadedFilesDependencies, folderIndexGenerator, storageDrive, archiveIndexGenerator, indexSizes, bLogger);
			}

			// This hands out the state's own list, not a copy, so later changes by the caller are
			// seen by the state and by the restorer.
			allLoadedFiles = loadedFilesDependencies.loadedFilePointers;

			archiveIndexGenerator.ResetCache();

			loader.Stop(string.Format("Finish load archive from {0}. Was load {1} files.", storageDrive.Drive().StoragePath, allLoadedFiles.Count));
			MemoryUtil.Collect();

			return archiveIndexGenerator;
		}

		private void RemoveIndexesWithoutFiles()
		{
			ISyncController loader = new ExecutionTimeLogger(ArchiveLogs.InfoLog,
				bLogger);
			loader.Start("Start deleting indexes without files.");
			int indexRemoveCnt = 0;
			// Only indexes for which CanRemoveFolder returns true are counted; every failed index
			// stays in the list either way.
			foreach (ArchiveIndex indexWhatNeedRemove in loadedFilesDependencies.failedIndexes)
			{
				if (storageDrive.CanRemoveFolder(indexWhatNeedRemove.Key))
				{
					indexRemoveCnt++;
				}
			}

			loader.Stop(string.Format("Finish remove indexes (without files). Was indexes {0} count, was removes {1} indexes.", 
				loadedFilesDependencies.failedIndexes.Count, indexRemoveCnt));
		}

		private void LoadArchive(IEventListener cacheManager)
		{
			MemoryUtil.Collect();
			// Locations are loaded first because TryLoadIndex removes each matched location from
			// this map. Whatever is left after the loop below is the set of locations that no
			// index referenced.
			FileIndex<IItemLocation> loadedFileInitializersMap = LoadFileLocations();

			// LoadIndexes is a lazy iterator, so each index is read from disk just before it is
			// matched, and its closing log line runs after the last one.
			foreach (ArchiveIndex index in LoadIndexes())
			{
				TryLoadIndex(index, loadedFileInitializersMap, cacheManager);
			}

			foreach (var loadedFileInitializer in loadedFileInitializersMap.Enumerate())
			{
				loadedFilesDependencies.fileInitializers.Add(loadedFileInitializer.Value);
			}

			MemoryUtil.Collect();
		}

		/// <summary>
		/// Every entry is reported to the cache manager, matched or not. Only entries whose
		/// location is still in the map are attached to this index.
		/// </summary>
		private void TryLoadIndex(ArchiveIndex index, FileIndex<IItemLocation> loadedFileInitializersMap,
			IEventListener cacheManager)
		{
			SlowOperationLogger watch = new SlowOperationLogger(1000);
			bool isIndexHasFile = false;
			List<IntPtr> filesForIndex = new List<IntPtr>();
			watch.Start("");
			for (int fileNumberInIndex = 0;
				fileNumberInIndex < index.GetFilePointers().Length;
				fileNumberInIndex++)
			{
				IntPtr loadedFilePtr = index.GetFilePointers()[fileNumberInIndex];
				EntryRecord sortedLoadedFilePtr = EntryRecord.Read(loadedFilePtr);

				// Добавляем в менеджер кэша
				cacheManager.HandleEvent(new ArchivePointer(sortedLoadedFilePtr, loadedFilePtr), filesKeeper.Resolve(loadedFilePtr));
				// Существуют ли у нас папки, куда надо загрузить поля?

				FileLocation fileInitializer = sortedLoadedFilePtr.FileInitializer;
				IItemLocation fileWhatNeedLoad;
				// A location can match only once per load, since it is removed from the map below;
				// a later index that lists the same location does not match it.
				if (loadedFileInitializersMap.TryRetrieve(fileInitializer, out fileWhatNeedLoad))
				{
					// Вытаскиваем поля, куда надо загрузить
					IndexAssociation indexWhatNeedLoad;
					if (!loadedFilesDependencies.fileEntries.TryRetrieve(fileInitializer, out indexWhatNeedLoad))
					{
						// Не нашли, создаем новый контейнер
						indexWhatNeedLoad = new IndexAssociation();
					}

					// Помечаем его как загрузивший данные с данного индекса
					indexWhatNeedLoad.Add(index);
					// Storing the container back is needed so that a newly created container is
					// recorded for this location.
					loadedFilesDependencies.fileEntries.Store(fileInitializer, indexWhatNeedLoad);
					// A pointer joins loadedFilePointers only when this index is the first one
					// recorded for its location.
					if (indexWhatNeedLoad.GetCount() == 1)
					{
						// Если первый загрузивший, то файлы надо добавить
						loadedFilesDependencies.loadedFilePointers.Add(loadedFilePtr);
					}

					loadedFileInitializersMap.Remove(fileInitializer);

					isIndexHasFile = true;
					filesForIndex.Add(loadedFilePtr);
				}
			}

			watch.Stop($"ArchiveLoader.TryLoadIndex.AddFiles filesCnt={index.GetFilePointers().Length}");
			// An index with no matched entries is queued for removal. Otherwise a copy with the
			// same key but only the matched pointers is kept; an index of 5 entries with 3 matches
			// yields a copy of 3.
			if (!isIndexHasFile)
			{
				loadedFilesDependencies.failedIndexes.Add(index);
			}
			else
			{
				ArchiveIndex loadedIndex = new ArchiveIndex(index.Key, filesForIndex.ToArray());
				loadedFilesDependencies.loadedIndexes.Add(loadedIndex);
			}
		}

		/// <summary>
		/// Получаем мапу файлов, для создания индексаов
		/// </summary>
		private FileIndex<IItemLocation> LoadFileLocations()
		{
			ISyncController loader = new ExecutionTimeLogger(ArchiveLogs.InfoLog, bLogger);
			MemoryUtil.Collect();
			loader.Start("Start downloading files.");
			int filesCount = 0;

			// Walks folder, archive type, media key, source id and stream id in turn, and each
			// combination yields one location, used as both key and value.
			FileIndex<IItemLocation> fileInitializerMap = new FileIndex<IItemLocation>();
			//Get image files for index of folders
			foreach (Guid networkKey in storageDrive.GetFolderIds())
			{
				//get image files for archive type at the network key
				foreach (Gardalor.NewArchive.ArchiveTypes archiveType in storageDrive.GetArchiveTypes(networkKey))
				{

					//get image files for period at the archiveType and network key
					foreach (MediaKey period in storageDrive.GetArchiveFiles(networkKey, archiveType))
					{
						//get image files for source id and streams with select period, network key and archive type
						foreach (Guid sourseID in storageDrive.GetArchiveIdsByFile(networkKey, archiveType, period))
						{
							//init streamType
							foreach (Guid streamType in storageDrive.GetArchiveIdsInRange(networkKey, archiveType, period, sourseID))
							{
								//init the source path
								ArchiveKey sourcePath = new ArchiveKey(archiveType, period.MediaType, networkKey, period.Variant);
								//create new image file
								FileLocation imageFile = new FileLocation(sourcePath, storageDrive.Drive().DriveId, sourseID, streamType);
								//add to image files array
								fileInitializerMap.Store(imageFile, imageFile);
								filesCount++;
							}

						}
					}
				}
			}

			loader.Stop(string.Format("End of file download.Total {0} Files are loaded.", filesCount));
			MemoryUtil.Collect();
			return fileInitializerMap;
		}

		/// <summary>
		/// Загружаем список индексов
		/// </summary>
		private IEnumerable<ArchiveIndex> LoadIndexes()
		{
			ISyncController loader = new ExecutionTimeLogger(ArchiveLogs.InfoLog,
				bLogger);
			MemoryUtil.Collect();
			loader.Start("Start loading indexes.");
			int indexesCount = 0;

			//Loop for archivekey (PK)
			foreach (Guid networkKey in storageDrive.GetAllIndexes())
			{
				//Get indexes guid for archive key
				foreach (Guid indexFileType in storageDrive.GetIndexes(networkKey))
				{
					//Create indexinitializer based on archive key and index guid
					IndexKey indexInitializer = new IndexKey(indexFileType, networkKey);
					ArchiveIndex index;
					if (!TryLoadIndex(indexInitializer, out index))
					{
						continue;
					}

					indexesCount++;
					yield return index;
				}
			}

			MemoryUtil.Collect();
			loader.Stop(string.Format("End of loading indexes.Total {0} Indexes are loaded.", indexesCount));
		}

		/// <summary>
		/// Пробует загрузить файл
		/// </summary>
		private bool TryLoadIndex(IndexKey indexInitializer,
			out ArchiveIndex result)
		{
			var watch = new SlowOperationLogger(1000);
			watch.Start("");
			result = null;
			try
			{

				using (IArchiveStream fileStreamRead = storageDrive.GetFileState(indexInitializer))
				{
					SlowOperationLogger watch2 = new SlowOperationLogger(1000);
					watch2.Start("");
					byte[] fileRead = fileStreamRead.ReadBytes((int) fileStreamRead.Capacity());
					watch2.Stop("TryLoadIndex.streamRead");

					watch2.Start("");
					ArchiveDirectory[] fileContents;

					Guid driveId = storageDrive.Drive().DriveId;
					BinarySerializer.ReadFileCollection(fileRead, 0, driveId, out result, out fileContents);
					watch2.Stop("TryLoadIndex.FromBytes");

					watch2.Start("");
					long size = 0;
					// Directories are paired with pointers by position, so the deserializer's two
					// arrays must line up.
					for (int j = 0; j < result.GetFilePointers().Length; j++)
					{
						IntPtr filePtr = result.GetFilePointers()[j];
						filesKeeper.Register(filePtr, fileContents[j]);
						size += fileContents[j].ComputeSize();
					}

					watch2.Stop($"TryLoadIndex.SetFileLinks filesCnt={result.GetFilePointers().Length}, sumLinksSize={size}");
				}
			}
			catch (Exception e)
			{
				ArchiveLogs.ErrorLog.Error(e, "Could not load an archive index from the disk.");
				// Tries to delete the unreadable index from the drive; the result is not checked,
				// and the caller discards any partly set result because false is returned.
				storageDrive.CanRemoveFolder(indexInitializer);
				return false;
			}

			watch.Stop($"TryLoadIndex");
			return true;
		}
	}

	/// <summary>
	/// Sorts a pointer list in place by the time in each file's header, earliest first. It wraps
	/// each pointer with its decoded record, sorts the wrappers, then clears the list and refills
	/// it with the addresses.
	/// </summary>
	static class FileSorter
	{
		public static void SortByFileDate(List<IntPtr> loadedFilePtrs)
		{
			List<ArchivePointer> sortedFiles = loadedFilePtrs.Select(intPtr => new ArchivePointer(EntryRecord.Read(intPtr), intPtr)).ToList();

			// List.Sort is not stable, so files with equal times may change relative order.
			sortedFiles.Sort(CompareByFileDate);

			loadedFilePtrs.Clear();

			loadedFilePtrs.AddRange(sortedFiles.Select(sortedFile => sortedFile.Address));
		}

		private static int CompareByFileDate(ArchivePointer first, ArchivePointer second)
		{
			TimedPosition header = first.Container.FileHeader.Name;
			DateTime time = header.Time;
			return time.CompareTo(second.Container.FileHeader.Name.Time);
		}
	}
}
