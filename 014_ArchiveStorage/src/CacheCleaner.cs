/*
 * Picks archive files to delete until the bytes queued for deletion reach a requested amount, then
 * returns the queued files that sit on the given drives. Query runs two passes: the first takes
 * only files older than their sequence's day limit, the second only files that are not. Each pass
 * tries folder indexes 0 to 2, and every step snapshots the shared sequence map, groups it by
 * drive, finds the sequence whose first eligible frame is oldest, removes that frame and queues
 * it. Queued bytes are tallied per drive, and Remove takes an entry back off the queue and
 * subtracts its bytes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
#pragma warning disable 1591

namespace ArchiveStorage
{
	/// <summary>
	/// A simplified version of cache clearing (used only for files to be deleted).
	/// </summary>
	class CacheCleaner: IItemQuery
	{
		/// <summary>
		/// Shared with the code that fills descriptionsCacheMap; it is held only while the map's
		/// values are copied.
		/// </summary>
		readonly object getDataLocker;
		readonly Dictionary<ArchiveKey, IFrameSequence> descriptionsCacheMap;
		FileCache statesOwner;
		/// <summary>
		/// Bytes queued for deletion per drive; the sum over the requested drives is compared
		/// against the target size.
		/// </summary>
		readonly UsageTally usageTally = new UsageTally();
		readonly List<PendingDeletion> pendingDeletions = new List<PendingDeletion>();
		readonly object pendingLocker = new object();

		class PendingDeletion
		{
			public ArchivePointer PendingFile;
			public long ReclaimedBytes;
			public IArchiveStorage OwnerDrive;
		}

		public CacheCleaner(Dictionary<ArchiveKey, IFrameSequence> cacheForDescriptionsMap, object lockerForGetData, FileCache itdStatesOwner)
		{
			if(cacheForDescriptionsMap == null)
				throw new ArgumentNullException(nameof(cacheForDescriptionsMap));

			descriptionsCacheMap = cacheForDescriptionsMap;
			getDataLocker = lockerForGetData;
			statesOwner = itdStatesOwner;
		}

		/// <summary>
		/// The tally persists across calls, so bytes queued earlier and not yet removed count
		/// toward the target, and a target that is already met queues nothing new. On any exception
		/// the error is logged and an empty list is returned, but entries queued before the failure
		/// stay pending.
		/// </summary>
		public List<ArchivePointer> Query(long freeSizeOfBytesInIncreaseStorageMode, List<IArchiveStorage> drives)
		{
			try
			{
				//Delete (not compressed, 'for emergency situations' only):
				for(var searchCount = 0; searchCount < 3; searchCount++)
				{
					// The inner loop ends as soon as no candidate is found, and the next folder
					// index is then tried.
					while(GetReclaimedBytes(drives) < freeSizeOfBytesInIncreaseStorageMode)
					{
						if(!AddFileWithMinTimeToDeleteList(drives, true, searchCount))
							break;
					}
				}


				//Delete (compressed, 'for normal situations' only):
				for(var searchCount = 0; searchCount < 3; searchCount++)
				{
					while(GetReclaimedBytes(drives) < freeSizeOfBytesInIncreaseStorageMode)
					{
						if(!AddFileWithMinTimeToDeleteList(drives, false, searchCount))
							break;
					}
				}

				var result = new List<ArchivePointer>();

				lock (pendingLocker)
				{
					foreach (var info in pendingDeletions)
					{
						// The pending list can hold files from earlier calls made with other drive
						// lists, so only files on the current drives are returned.
						if(ArchiveChecks.HasStorageDrive(info.PendingFile, drives))
							result.Add(info.PendingFile);
					}
				}
				
				return result;
			}
			catch(Exception ex)
			{
				ArchiveLogs.ErrorLog.LogError(ex, "Error receipt of files on deleting.");
				return new List<ArchivePointer>();
			}
		}

		long GetReclaimedBytes(List<IArchiveStorage> drives)
		{
			var resultFreeSpace = 0L;

			foreach(var drive in drives)
			{
				// A drive with no tally entry adds nothing. For example, with 300 and 200 bytes
				// queued on two drives and a target of 600, the sum is 500, so another file is
				// still needed.
				if(usageTally.TryGetUsage(drive, out var freeSpace))
					resultFreeSpace += freeSpace;
			}

			return resultFreeSpace;
		}

		public void Remove(ArchivePointer infoForErase)
		{
			lock (pendingLocker)
			{
				// Only the first matching entry is removed, and an unknown pointer leaves the list
				// and the tally unchanged.
				var find = pendingDeletions.Find(info => info.PendingFile.Equals(infoForErase));

				if(find != null)
				{
					pendingDeletions.Remove(find);
					usageTally.AddUsage(find.OwnerDrive, -find.ReclaimedBytes);
				}
			}
		}

		void AddToDeleteList(ArchivePointer infoForDelete, IArchiveStorage drive)
		{
			lock (pendingLocker)
			{
				// The size is stored in the entry so that Remove subtracts exactly the amount that
				// was added here.
				var size = infoForDelete.Container.FileHeader.Length;
				usageTally.AddUsage(drive, size);

				pendingDeletions.Add(new PendingDeletion
				{
					PendingFile = infoForDelete,
					ReclaimedBytes = size,
					OwnerDrive = drive,
				});
			}
		}

		bool AddFileWithMinTimeToDeleteList(List<IArchiveStorage> drives, bool onlyUncompressed, int searchCount)
		{
			var equalSCount = searchCount;
			var allCaches = new List<IFrameSequence>();
			lock (getDataLocker)
			{
				allCaches.AddRange(descriptionsCacheMap.Values);
			}


			ArchiveDebugLog.LogDeepnessExceeded(drives, onlyUncompressed, allCaches, $"AddFileWithMinTimeToDeleteList ({equalSCount})");


			var cacheForAllDescriptions = LayerGrouping.GroupByDrive(allCaches);

			// Keeps only the drive groups that contain at least one sequence whose folder index
			// equals the current search index.
			var cacheForAllDescriptionForSelect = cacheForAllDescriptions.Where(cacheForOneDescriptions =>
				cacheForOneDescriptions.Any(cacheForOneDescription =>
					cacheForOneDescription.Folder().Index == equalSCount));


			var cachesForEraseList = new List<IFrameSequence>();

			foreach(var cacheForOneDescriptions in cacheForAllDescriptionForSelect)
			{
				if(!cacheForOneDescriptions.Any())
					continue;

				// A group of one passed the filter, so its single sequence already has the
				// matching index.
				if(cacheForOneDescriptions.Count == 1)
				{
					cachesForEraseList.AddRange(cacheForOneDescriptions);
					continue;
				}


				var cacheForErase = LayerGrouping.FindLayerAt(cacheForOneDescriptions, equalSCount);

				if(cacheForErase != null)
				{
					ArchiveDebugLog.LogItem(cacheForErase, "fordelete");
					cachesForEraseList.Add(cacheForErase);
				}
			}

			if(!cachesForEraseList.Any())
				return false;


			var cacheForMinTime = FindCacheWithMinTime(cachesForEraseList, onlyUncompressed, drives);

			if(cacheForMinTime == null)
				return false;

			ArchiveDebugLog.LogItem(cacheForMinTime, "select");


			if(!TryTakeFileForErase(cacheForMinTime, onlyUncompressed, drives, out var infoForErase, out var driveForErase))
				return false;

			ArchiveDebugLog.LogItem(cacheForMinTime, "erase");

			AddToDeleteList(infoForErase, driveForErase);

			return true;
		}

		/// <summary>
		/// Each sequence is judged only by its first frame that is not busy and lies on a listed
		/// drive. If that frame's overdue state does not match the mode, the sequence is skipped.
		/// The earliest creation time wins, and on a tie the sequence seen first is kept. The
		/// result is null when no sequence qualifies.
		/// </summary>
		static IFrameSequence FindCacheWithMinTime(IEnumerable<IFrameSequence> caches, bool onlyUncompressed, List<IArchiveStorage> drives)
		{
			var minTime = DateTime.MaxValue;
			IFrameSequence resultCache = null;

			foreach(var cacheForDescription in caches)
			{
				lock (cacheForDescription.Owner())
				{
					foreach(var info in cacheForDescription.ForwardFrames)
					{
						if(ArchiveChecks.IsFileBusy(info))
							continue;

						if(!ArchiveChecks.HasStorageDrive(info, drives))
							continue;

						var time = DateTime.UtcNow;
						var createTime = info.Container.FileHeader.Name.Time;

						var thisCacheTimeIsOverdue = IsTimeOverdue(createTime, time, cacheForDescription.Frames());

						//Если режимы поиска не совпадают, переходим к следующему кэшу.
						if(onlyUncompressed != thisCacheTimeIsOverdue)
							break;

						if(createTime < minTime)
						{
							minTime = createTime;
							resultCache = cacheForDescription;
						}

						break;
					}
				}
			}

			return resultCache;
		}

		/// <summary>
		/// The same scan is repeated under the owner lock because the sequence can change between
		/// locks. The frame is removed from its sequence before it is queued, so later searches
		/// cannot select it again. The method returns false when the file's drive ID matches none
		/// of the drives.
		/// </summary>
		static bool TryTakeFileForErase(IFrameSequence cacheForDescription, bool onlyUncompressed, List<IArchiveStorage> drives, out ArchivePointer infoForErase, out IArchiveStorage driveForErase)
		{
			infoForErase = null;
			driveForErase = null;

			lock (cacheForDescription.Owner())
			{
				foreach(var info in cacheForDescription.ForwardFrames)
				{
					if(ArchiveChecks.IsFileBusy(info))
						continue;
					if(!ArchiveChecks.HasStorageDrive(info, drives))
						continue;

					var time = DateTime.UtcNow;
					var createTime = info.Container.FileHeader.Name.Time;

					var thisCacheTimeIsOverdue = IsTimeOverdue(createTime, time, cacheForDescription.Frames());

					//Если режимы поиска не совпадают, файл не выбираем.
					if(onlyUncompressed != thisCacheTimeIsOverdue)
						break;

					var drive = drives.FirstOrDefault(storage => storage.Drive().DriveId == info.Container.FileInitializer.DriveId);

					if(drive == null)
						return false;

					cacheForDescription.RemoveFrame(info);
					infoForErase = info;
					driveForErase = drive;
					return true;
				}

				return false;
			}
		}

		/// <summary>
		/// X is a limit in days, and zero or less means a file is never overdue. For example, with
		/// X = 7, a file created 10 days ago gives 10 &gt; 7, which is true; with X = 0 the result
		/// is false.
		/// </summary>
		static bool IsTimeOverdue(DateTime createTime, DateTime time, Point2D descriptionForCache)
		{
			var thisCacheTimeIsOverdue = descriptionForCache.X;
			return thisCacheTimeIsOverdue > 0 && (time - createTime).TotalDays > thisCacheTimeIsOverdue;
		}
	}
}
