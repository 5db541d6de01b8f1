/*
 * Keeps an in-memory index of archive files, grouped per ArchiveKey into IFrameSequence objects
 * held in a dictionary. Writers add, resize and drop files, and many readers look up neighbouring
 * files, time ranges, fragments and depth statistics. Two levels of locking are used: syncLock
 * guards the dictionary, and each sequence's Owner() object guards that sequence. Every method in
 * this class that takes both takes syncLock first. Most readers look the sequence up under
 * syncLock, release it, and then lock only the sequence. The cleaner built in the constructor
 * shares the same dictionary and syncLock, and it selects and removes files for deletion.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor.NewArchive;
using ArchiveDateTimeInterval = Gardalor.Archiving.ArchiveDateTimeInterval;
using RecordFragment = Gardalor.NewArchive.RecordFragment;

namespace ArchiveStorage
{
	/// <summary>
	/// Класс управляет файлами в архиве.
	/// Модификации полей класса выполняется в потоке, который принёс новый файл
	/// Методы чтения выполняются в нескольких
	/// </summary>
	internal class FileCache : IArchiveRepository
	{
		/// <summary>
		/// данные сценариев. Конрткретный сценарий получатся по его id
		/// </summary>
		protected readonly IRecordIndex mediaDescriptions;
		/// <summary>
		/// Контроллер колличества файлов на накопителях
		/// </summary>
		private readonly IItemQuery _filesCountsController;
		/// <summary>
		/// Passed to every MediaCacheLayer created in AddFile_internal.
		/// </summary>
		private readonly IItemLockManager drivesAvailabilty;
		/// <summary>
		/// Каждому id сценария в этом словаре будет соответствовать коллекция файлов этого сценария
		/// </summary>
		internal readonly Dictionary<ArchiveKey, IFrameSequence> archives;
		protected readonly IHandleTable config;
		/// <summary>
		/// Passed to every MediaCacheLayer created in AddFile_internal.
		/// </summary>
		private readonly IItemSizeProvider dev;
		/// <summary>
		/// Turns on the per-file Debug lines in Remove and AddFileToMediaDescription.
		/// </summary>
		private bool _needLogging;
		public bool GetVerboseLogging()
		{
			return _needLogging;
		}
		public void SetVerboseLogging(bool value)
		{
			_needLogging = value;
		}
		/// <summary>
		/// Поле для синхронизации методов работающих на изъятие файлов из архива и возвращений их обратно в архив
		/// </summary>
		protected readonly object syncLock = new object();
		/// <summary>
		/// Only the first two arguments are checked for null. The cleaner is given the same
		/// dictionary and lock object, so its changes and this class's changes go through one
		/// syncLock.
		/// </summary>
		public FileCache(IRecordIndex mediaDescriptionsInfo, IItemLockManager drivesAvailabilty, IHandleTable idrios, IItemSizeProvider devices)
		{
			if (mediaDescriptionsInfo == null)
			{
				throw new ArgumentNullException(nameof(mediaDescriptionsInfo));
			}

			if (drivesAvailabilty == null)
			{
				throw new ArgumentNullException(nameof(drivesAvailabilty));
			}

			this.archives = new Dictionary<ArchiveKey, IFrameSequence>();
			this._filesCountsController = new CacheCleaner(this.archives, this.syncLock, this);
			this.drivesAvailabilty = drivesAvailabilty;
			this.config = idrios;
			this.dev = devices;
			this.mediaDescriptions = mediaDescriptionsInfo;
		}

		/// <summary>
		/// Returns the newest frame of the key's sequence, or null if the key has never received a
		/// file.
		/// </summary>
		public ArchivePointer GetItem(ArchiveKey mediaDescriptionId)
		{
			SlowOperationLogger watch = new SlowOperationLogger(1500);
			watch.Start();
			
			IFrameSequence mediaDescriptionFiles;
			lock (this.syncLock)
			{
				if (this.archives.TryGetValue(mediaDescriptionId, out mediaDescriptionFiles) == false)
				{
					return null;
				}

			}
			watch.Stop("TryGetLastFile Step 1");
			watch.Start();
			
			// syncLock is released before this point, so other keys stay usable while this
			// sequence is read.
			lock (mediaDescriptionFiles.Owner())
			{
				watch.Stop($"TryGetLastFile Step 2");
				// The last (newest) file of the sequence: the one being written.
				return mediaDescriptionFiles.LatestFrame();
			}
		}

		/// <summary>
		/// Delegates entirely to the cleaner, which works on the shared dictionary under the shared
		/// lock.
		/// </summary>
		public List<ArchivePointer> Query(long size, List<IArchiveStorage> tasks)
		{
			SlowOperationLogger watch = new SlowOperationLogger(1500);
			watch.Start();
			var result = this._filesCountsController.Query(size, tasks);
			watch.Stop($"FilesCache.GetFilesForDelete");
			return result;
		}

		/// <summary>
		/// The cleaner's Remove runs while syncLock is held, so no file can be added to a new key
		/// at the same time.
		/// </summary>
		public void Remove(ArchivePointer file)
		{
			lock (syncLock)
			{
				SlowOperationLogger watch = new SlowOperationLogger(1500);
				watch.Start();
				this._filesCountsController.Remove(file);
				watch.Stop($"FilesCache.DeleteFile");
				if (GetVerboseLogging())
				{
					// Uses the indexer rather than TryGetValue, so this logging expects the file's
					// key to be in the dictionary.
					IFrameSequence current = archives[file.Container.FileInitializer.Description];
					ArchiveLogs.DebugLog.Debug($"Delete {file.Container.FileInitializer.FileId}, Depness={current.Frames().X:F1}, TotalFiles={current.FrameCount}, File LiveTime={(DateTime.UtcNow-file.Container.FileHeader.Category.Time).TotalDays:f1}");
				}
			}
		}

		public void Insert(ArchivePointer file)
		{
			AddFile_internal(file);
		}

		/// <summary>
		/// Does nothing if the key is unknown. Otherwise the new record count is set under the
		/// sequence's own lock.
		/// </summary>
		public void SetSize(ArchivePointer file, long recordsCount)
		{
			IFrameSequence files;
			lock (syncLock)
			{
				ArchiveKey desctiption = file.Container.FileInitializer.Description;
				if (this.archives.TryGetValue(desctiption, out files) == false)
				{
					return;
				}
			}
			lock (files.Owner())
			{
				files.SetFrameOffset(file, recordsCount);
			}
		}

		private void AddFileToMediaDescription(ArchivePointer file, IFrameSequence files)
		{
			lock (files.Owner())
			{
				files.AddFrame(file);
				if (GetVerboseLogging())
				{
					ArchiveLogs.DebugLog.Debug($"Add {file.Container.FileInitializer.FileId}, Depness={files.Frames().X:F1}, TotalFiles={files.FrameCount}");
				}
			}
		}

		/// <summary>
		/// Walks BackwardFrames. The first file for which IsOutsideRange holds is returned at once.
		/// Otherwise, among files that pass MatchesNoLimit, the one with the smallest
		/// GetDistanceToRange wins, and on a tie the file seen first is kept. Returns null for an
		/// unknown key.
		/// </summary>
		public ArchivePointer FindOrCreate(ArchiveKey mediaDescriptionId,DateTime time, SearchTypes direction)
		{
			IFrameSequence files;
			lock (syncLock)
			{
				if (archives.TryGetValue(mediaDescriptionId, out files) == false)
				{
					return null;
				}
			}
			lock (files.Owner())
			{

				SlowOperationLogger watch = new SlowOperationLogger(1500);
				watch.Start();
				ArchivePointer nextFile = null;
				TimeSpan timer = TimeSpan.MaxValue;
				foreach (var file in files.BackwardFrames)
				{
					if (SearchRangeHelper.IsOutsideRange(file, time, direction))
					{
						return file;
					}
					else
					{
						if (SearchRangeHelper.MatchesNoLimit(file, time, direction))
						{
							TimeSpan proximity = SearchRangeHelper.GetDistanceToRange(file, time, direction);
							// A strict comparison: for distances 5, 2, 2, the second file is kept.
							if (nextFile == null || proximity < timer)
							{
								timer = proximity;
								nextFile = file;
							}
						}
					}

				}
				// If the direction is not a no-limit one, the candidate found above is discarded
				// and the first ForwardFrames item is returned, or null if the sequence is empty.
				if (SearchRangeHelper.IsNoLimit(direction) == false)
				{
					return files.ForwardFrames.FirstOrDefault();
				}
				watch.Stop($"FilesCache.TryFindFile");
				return nextFile;
			}
		}

		/// <summary>
		/// Returns the frame after the given one within its own key's sequence. Returns null if
		/// that key is unknown.
		/// </summary>
		public ArchivePointer TryNextFile(ArchivePointer file)
		{
			IFrameSequence directoryInfo;
			lock (syncLock)
			{
				if (this.archives.TryGetValue(file.Container.FileInitializer.Description, out directoryInfo) == false)
				{
					return null;
				}
			}
			lock (directoryInfo.Owner())
			{
				SlowOperationLogger watch = new SlowOperationLogger(1500);
				watch.Start();
				var result = directoryInfo.GetNextFrame(file);
				watch.Stop("FilesCache.TryNextFile {0} ms");
				return result;
			}
		}

		/// <summary>
		/// Despite its name, this returns the frame before the given one, through GetPreviousFrame.
		/// </summary>
		public ArchivePointer Copy(ArchivePointer file)
		{
			IFrameSequence directoryInfo;
			lock (syncLock)
			{
				if (this.archives.TryGetValue(file.Container.FileInitializer.Description,out directoryInfo) == false)
				{
					return null;
				}
			}
			lock (directoryInfo.Owner())
			{
				SlowOperationLogger watch = new SlowOperationLogger(1500);
				watch.Start();
				var result = directoryInfo.GetPreviousFrame(file);
				watch.Stop($"FilesCache.TryPrevFile");
				return result;
			}
		}
		/// <summary>
		/// Метод на основе данных о файлах, лежащих в памяти, формирует коллекцию описаний сценариев.
		/// Для каждого сценария, к которому принадлежит хоть один файл, находящийся в памяти, создаётся свой экземпляр <see cref="ArchiveCommon.ArchiveRange"/>
		/// Данная коллекция чаще всего используется для расчёта архивной глубины и свободного места.
		/// </summary>
		/// <returns></returns>
		public IEnumerable<ArchiveCommon.ArchiveRange> Enumerate()
		{
			var mediaDescriptionFilesList = new List<IFrameSequence>();
			lock (syncLock)
			{
				// Copying the values lets the dictionary be changed while the loop below locks
				// each sequence in turn. Ranges from different sequences therefore come from
				// different moments.
				mediaDescriptionFilesList.AddRange(archives.Values);
			}
			SlowOperationLogger watch = new SlowOperationLogger(1500);
			watch.Start();
			foreach (var item in mediaDescriptionFilesList)
			{
				if (DescriptionInfoWrapper(item, out ArchiveCommon.ArchiveRange info))
				{
					yield return info;
				}
			}
			// Reached only if the caller enumerates to the end.
			watch.Stop("FilesCache.GetArchiveDescriptionInfos");
		}

		/// <summary>
		/// Определить файлы для удаления в соответствующих сценариях, исходя из уже вычисленного критерия
		/// </summary>
		/// <returns>файлы для удаления</returns>
		public List<ArchivePointer> GetFilesForDeleteByMaxDeepness()
		{
			SlowOperationLogger watch = new SlowOperationLogger(1500);
			watch.Start();
			List<ArchivePointer> result = new List<ArchivePointer>();
			List<IFrameSequence> sources = new List<IFrameSequence>();
			lock (syncLock)
			{
				sources.AddRange(archives.Values);
			}
			ArchiveDebugLog.LogItems(sources, "GetFilesForDeleteByMaxDeepness");
			var keys = LayerGrouping.GroupByDrive(sources);
			foreach(List<IFrameSequence> equalDeeps in keys)
			{
				if (equalDeeps.Any())
				{
					if (equalDeeps.Count == 1)
					{
						//если колдесо одно, то можно стереть всё не стеняясь
						foreach (var file in equalDeeps)
						{
							if (DeleteFiles(file, out List<ArchivePointer> files))
							{
								ArchiveDebugLog.LogItem(file, "erase single");
								result.AddRange(files);
							}
							
						}
					}
					else
					{
						for(int pass = 0; pass < 3; pass++)
						{

							var current = LayerGrouping.FindLayerAt(equalDeeps, pass);
							if (current!=null)
							{
								// When true, DeleteFiles' do-while loop runs once. For example, a
								// group of four sequences gives a full trim of the pass-0 layer
								// and at most one removal from each of the pass-1 and pass-2
								// layers.
								bool doNotUseMediaDescriptionMaxDeep = pass > 0;
								if (DeleteFiles(current, out List<ArchivePointer> files, doNotUseMediaDescriptionMaxDeep))
								{
									ArchiveDebugLog.LogItem(current, $"erase ({files.Count}) N:({pass})");
									result.AddRange(files);
								}
							}

						}
						
					}
				}
			}
			watch.Stop($"FilesCache.GetFilesForDeleteByMaxDeepness");
			return result;
		}


		/// <summary>
		/// Проверить диски для очистки. Затем помечает файлы для очистки как удалённые.
		/// </summary>
		/// <param name="info"></param>
		/// <returns>true - есть файлы для очистки. false - нет файлов для очистки</returns>
		private static bool DeleteFiles(IFrameSequence info, out List<ArchivePointer> files, bool dnud = false)
		{
			files = new List<ArchivePointer>();
			lock (info.Owner())
			{
				double maxDeep = info.Frames().Y;
				if (Point2D.IsNonPositive(maxDeep)) { return false; }
				do
				{
					if (info.FrameCount == 0) { break; }
					if (ArchiveChecks.IsFileBusy(info.FirstFrame())) { break; }
					if (info.GetTimeRatio(DateTime.UtcNow) < maxDeep) { break; }
					var file = info.FirstFrame();
					files.Add(file);
					// Removal happens here under the sequence lock, so callers receive files that
					// are already gone from the index.
					info.RemoveFrame(file);

				} while (dnud == false);

			}
			return files.Any();
		}

		/// <summary>
		/// Builds a range from the first frame's Name time to the latest frame's Category time,
		/// together with the folder, byte offset and time ratio. Returns false for an empty
		/// sequence, and Enumerate skips those.
		/// </summary>
		private static bool DescriptionInfoWrapper(IFrameSequence files, out ArchiveCommon.ArchiveRange info)
		{
			lock (files.Owner())
			{
				info = null;
				if (files.FrameCount == 0)
				{
					return false;
				}
				DateTime start = files.FirstFrame().Container.FileHeader.Name.Time;
				DateTime end = files.LatestFrame().Container.FileHeader.Category.Time;
				info = new ArchiveCommon.ArchiveRange(files.Folder().Media, files.Folder().Index, start, end, files.ByteOffset(), files.GetTimeRatio(DateTime.UtcNow));
				return true;
			}
		}

		/// <summary>
		/// A new key's sequence is created, stored and filled while syncLock is held. The
		/// sequence's lock is nested inside it, so no reader can see the new key with an empty
		/// sequence.
		/// </summary>
		private void AddFile_internal(ArchivePointer file)
		{
			IFrameSequence files;
			lock (syncLock)
			{
				ArchiveKey description = file.Container.FileInitializer.Description;
				if (this.archives.TryGetValue(description, out files) == false)
				{
					files = new MediaCacheLayer(description, mediaDescriptions, drivesAvailabilty, dev);
					this.archives.Add(description, files);
					AddFileToMediaDescription(file, files);
					return;
				}
			}
			AddFileToMediaDescription(file, files);
		}

		
		#region Методы для иследовательского режима

		/// <summary>
		/// Works in two passes over the frames in ForwardFrames order. The first pass finds the
		/// smallest distance in days to startTime, kept separately for files starting at or after
		/// it and for files starting before it. The second pass keeps files within that distance
		/// plus one day on each side and merges them into fragments.
		/// </summary>
		public List<RecordFragment> GetRecordFragments(ArchiveKey mediaDescriptionId, DateTime startTime)
		{
			FragmentTypes ftype = FragmentTypeConverter.ToFragmentType(mediaDescriptionId);
			IFrameSequence mediaDescriptionFiles;
			List<RecordFragment> fragments = new List<RecordFragment>();
			lock (syncLock)
			{
				if (this.archives.TryGetValue(mediaDescriptionId, out mediaDescriptionFiles) == false)
				{
					return fragments;
				}
			}

			lock (mediaDescriptionFiles.Owner())
			{
				SlowOperationLogger watch = new SlowOperationLogger(1500);
				watch.Start();
				if (mediaDescriptionFiles.FrameCount == 0)
				{
					return fragments;
				}
				double minDiff = double.MaxValue;
				double negativeMinDiff = double.MaxValue;
				foreach (var file in mediaDescriptionFiles.ForwardFrames)
				{
					try
					{
						double total = file.Container.FileHeader.Name.Time.Subtract(startTime).TotalDays;
						if (total >= 0)
						{
							minDiff = Math.Min(minDiff, Math.Abs(total));
						}
						else
						{
							negativeMinDiff = Math.Min(negativeMinDiff, Math.Abs(total));
						}
					}
					catch (ArgumentOutOfRangeException a)
					{
						ArchiveLogs.ErrorLog.Error(a,"Error in datetime.subtract ().");
					}
					
				}
				// Example: file starts at +0.5, +2 and -3 days give limits of 1.5 and 4. The +0.5
				// and -3 files are included, and the +2 file is not.
				minDiff += 1;
				negativeMinDiff += 1;
				foreach (var file in mediaDescriptionFiles.ForwardFrames)
				{
					try
					{
						var archivefile = file.Container;
						double total = archivefile.FileHeader.Name.Time.Subtract(startTime).TotalDays;
						if ((total >= 0) && (Math.Abs(total) <= minDiff) || ((total < 0) && (Math.Abs(total) <= negativeMinDiff)))
						{
							var archivefragment = new RecordFragment(archivefile.FileHeader.Name.Time,
																			archivefile.FileHeader.Category.Time, ftype);
							FragmentMerger.AddFragment(fragments, archivefragment, 120d);
						}
					}
					catch (ArgumentOutOfRangeException a)
					{
						ArchiveLogs.ErrorLog.Error(a,"Error in datetime.subtract ().");
					}
				}
				watch.Stop($"FilesCache.FindFragmentsRude");
				return fragments;
			}
		}

		/// <summary>
		/// The requested bounds, and each file's bounds, are put in order before use. A file is
		/// kept only if it overlaps the request, and it is clipped to it. For example, a file from
		/// 10:00 to 12:00 with a request from 11:00 to 13:00 gives 11:00 to 12:00. Overlapping
		/// pieces are then merged.
		/// </summary>
		public List<ArchiveDateTimeInterval> GetIntervals(ArchiveKey mediaDescriptionId, DateTime startTime, DateTime endTime)
		{
			if (startTime > endTime)
			{
				var swap1 = startTime;
				startTime = endTime;
				endTime = swap1;
			}
			IFrameSequence mediaDescriptionFiles;
			List<ArchiveDateTimeInterval> archiveDateTimeIntervals = new List<ArchiveDateTimeInterval>();
			lock (syncLock)
			{
				if (this.archives.TryGetValue(mediaDescriptionId, out mediaDescriptionFiles) == false)
				{
					return archiveDateTimeIntervals;
				}
			}
			lock (mediaDescriptionFiles.Owner())
			{
				SlowOperationLogger watch = new SlowOperationLogger(1500);
				watch.Start();
				if (mediaDescriptionFiles.FrameCount == 0)
				{
					return archiveDateTimeIntervals;
				}
				foreach (var file in mediaDescriptionFiles.ForwardFrames)
				{
					var f = file.Container;
					var fstart = f.FileHeader.Name.Time;
					var fend = f.FileHeader.Category.Time;
					if (fstart > fend)
					{
						var swap = fstart;
						fstart = fend;
						fend = swap;
					}
					if ((fend < startTime) || (fstart > endTime))
					{
						continue;
					}
					else
					{
						fstart = DateTimeBounds.Max(fstart, startTime);
						fend = DateTimeBounds.Min(fend, endTime);
						archiveDateTimeIntervals.Add(new ArchiveDateTimeInterval(fstart, fend, mediaDescriptionId.Media.Id));
						continue;
					}
				}
				archiveDateTimeIntervals = FragmentBuilder.MergeIntervals(archiveDateTimeIntervals);
				watch.Stop($"FilesCache.FindArchiveDateTimeIntervals");
				return archiveDateTimeIntervals;
			}
		}

		/// <summary>
		/// Empties every sequence while holding syncLock, so no file can be added to a key during
		/// the sweep. The keys stay.
		/// </summary>
		public void Compact()
		{
			lock (syncLock)
			{
				foreach (var mdInfo in archives.Values)
				{
					lock (mdInfo.Owner())
					{
						mdInfo.Clear();
					}
				}
			}
		}

		/// <summary>
		/// Forgets the stream's last file without deleting it, so the next write starts a new file.
		/// </summary>
		public void RemoveLastFile(ArchiveKey mediaDescriptionId)
		{
			var last = GetItem(mediaDescriptionId);
			if (last == null)
				return;
			lock (syncLock)
			{
				if (this.archives.TryGetValue(mediaDescriptionId, out IFrameSequence mediaDescriptionFiles))
				{
					lock (mediaDescriptionFiles.Owner())
					{
						mediaDescriptionFiles.RemoveFrame(last);
					}
				}
			}
		}

		public void Purge(ArchiveKey mediaDescriptionId)
		{
			lock (syncLock)
			{
				if (this.archives.TryGetValue(mediaDescriptionId, out IFrameSequence mediaDescriptionFiles))
				{
					lock (mediaDescriptionFiles.Owner())
					{
						mediaDescriptionFiles.Clear();
					}
				}
			}
		}

		/// <summary>
		/// Asks every sequence, not one key, for a time tied to the Guid and keeps the earliest.
		/// DateTime.MinValue marks "not found", so a real start equal to MinValue is reported as
		/// false.
		/// </summary>
		public bool TryGetTimestamp(Guid mediaDescriptionId, out DateTime minstarts)
		{
			List<IFrameSequence> mdInfos = new List<IFrameSequence>();
			lock (syncLock)
			{
				mdInfos.AddRange(archives.Values);
			}
			minstarts = DateTime.MinValue;
			foreach (var mdInfo in mdInfos)
			{
				lock (mdInfo.Owner())
				{
					if (mdInfo.TryGetFrameTime(mediaDescriptionId, out DateTime start))
					{
						if (minstarts == DateTime.MinValue || start < minstarts)
						{
							minstarts = start;
						}
					}
				}
			}
			return minstarts != DateTime.MinValue;
		}

		/// <summary>
		/// Returns the start (Name) time of the first frame, not of the latest one. Returns false
		/// for an unknown key or an empty sequence.
		/// </summary>
		public bool TryGetLastModified(ArchiveKey mediaDescriptionId, out DateTime startime)
		{
			startime = DateTime.MinValue;
			IFrameSequence fileInfo;
			lock (syncLock)
			{
				if (archives.TryGetValue(mediaDescriptionId, out fileInfo) == false)
				{
					return false;
				}
			}
			lock (fileInfo.Owner())
			{
				if (fileInfo.FrameCount == 0)
				{
					return false;
				}
				startime = fileInfo.FirstFrame().Container.FileHeader.Name.Time;
			}
			return true;

		}
		#endregion
	}
}
