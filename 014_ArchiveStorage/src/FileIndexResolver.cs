/*
 * Holds the storage drive, index generator, cache listener and purge gate for use after loading,
 * keeps one GuidRotator per archive key, and reads a single file's directory from disk on demand.
 * LoadIndexForFile asks the generator for the index key of the file's location, then reads and
 * deserializes that whole index. It returns the directory at the position of the entry whose
 * record equals the target's, then releases every deserialized record.
 */
using System;
using System.Collections.Generic;
using MacroscopSdk;

namespace ArchiveStorage
{
	class FileIndexResolver
	{
		[System.Runtime.CompilerServices.SpecialName]
		public IArchiveStorage GetStorageDrive()
		{
			return storageDrive;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public IFrameQueue GetArchiveIndexGenerator()
		{
			return archiveIndexGenerator;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public IEventListener GetCachedManager()
		{
			return cachedManager;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public IPurgeGate GetFolderIndexGenerator()
		{
			return folderIndexGenerator;
		}

		/// <summary>
		/// The lock makes lookup-or-create one step, so concurrent callers asking for the same key
		/// get the same instance. Entries are created on first request and never removed.
		/// </summary>
		public GuidRotator GetFileStats(ArchiveKey key)
		{
			lock (fileStatsLock)
			{
				if (!fileStats.ContainsKey(key))
				{
					fileStats.Add(key, new GuidRotator(24, 300));
				}

				return fileStats[key];
			}
		}

		private readonly IArchiveStorage storageDrive;
		private readonly IFrameQueue archiveIndexGenerator;
		private readonly IEventListener cachedManager;
		private readonly IPurgeGate folderIndexGenerator;
		public FileIndexResolver(IArchiveStorage storageDrive, IFrameQueue archiveIndexGenerator, IEventListener cachedManager,
			IPurgeGate folderIndexGenerator)
		{
			if (storageDrive == null)
			{
				throw new ArgumentNullException(nameof(storageDrive));
			}

			if (archiveIndexGenerator == null)
			{
				throw new ArgumentNullException(nameof(archiveIndexGenerator));
			}

			if (cachedManager == null)
			{
				throw new ArgumentNullException(nameof(cachedManager));
			}

			if (folderIndexGenerator == null)
			{
				throw new ArgumentNullException(nameof(folderIndexGenerator));
			}

			this.storageDrive = storageDrive;
			this.archiveIndexGenerator = archiveIndexGenerator;
			this.cachedManager = cachedManager;
			this.folderIndexGenerator = folderIndexGenerator;
		}

		private readonly Dictionary<ArchiveKey, GuidRotator> fileStats = new Dictionary<ArchiveKey, GuidRotator>();
		private readonly object fileStatsLock = new object();

		/// <summary>
		/// Returns null when the generator has no index key for the location, when no entry matches
		/// the target, or when reading fails, in which case the error is logged.
		/// </summary>
		public ArchiveDirectory LoadIndexForFile(ArchivePointer targetFile, IChunkProvider chunkProvider)
		{
			ArchiveDirectory result = null;
			IndexKey indexKey;
			if (archiveIndexGenerator.TryLookup(targetFile.Container.FileInitializer, out indexKey))
			{
				ArchiveIndex index = null;
				try
				{
					ArchiveDirectory[] directories;
					ISyncController logger = new ExecutionTimeLogger(ArchiveLogs.InfoLog, true);
					logger.Start("Getting started index from disk");
					using (IArchiveStream indexStream = storageDrive.GetFileState(indexKey))
					{
						BinarySerializer.ReadFileCollection(indexStream.ReadBytes(
							(int) indexStream.Capacity()), 0, storageDrive.Drive().DriveId, out index, out directories);
					}

					logger.Stop("End of the index boot from the disk");
					// The decoded records are compared rather than the pointer addresses, so the
					// match does not rely on the deserialized pointers being the same as the
					// target's address.
					int num = Array.FindIndex(index.GetFilePointers(), loadedFilePtr => EntryRecord.Read(loadedFilePtr).Equals(EntryRecord.Read(targetFile.Address)));
					if (num >= 0)
					{
						result = directories[num];
					}
				}
				catch (Exception ex)
				{
					ArchiveLogs.ErrorLog.Error(ex, "Could not load fragments from the disk.");
				}
				finally
				{
					// index is still null if reading failed before deserialization. Otherwise
					// every record created by this read is released, whether a match was found or
					// an exception was thrown.
					if (index != null)
					{
						IntPtr[] filePointers = index.GetFilePointers();
						for (int j = 0; j < filePointers.Length; j++)
						{
							EntryRecord.Release(filePointers[j]);
						}
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Passes count through to HasCapacityFor and discards its result.
		/// </summary>
		public void ReleaseIndexes(int count)
		{
			archiveIndexGenerator.HasCapacityFor(count);
		}
	}
}
