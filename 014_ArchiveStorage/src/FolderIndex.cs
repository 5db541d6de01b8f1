/*
 * Keeps per-folder indexes of archive file ids on disk, routes reads across storage containers,
 * and tracks free space across storage drives. FolderIndexStore builds a FolderIndex from the
 * storage's id list for a folder and writes it with the binary serializer before archiving; it
 * removes that index when deletion is asked. ContainerCatalog maps archive keys to drive managers
 * through a record index and a per-thread cache, and starts, stops, flushes and enumerates all the
 * managers together. SpaceAllocator keeps a running used-byte count per drive, adjusted by
 * SetLimit and Trim under one lock, and combines it with live drive figures.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

namespace ArchiveStorage
{
    /// <summary>
    /// Pairs a folder with the ids of the archive files found in it; this is the value serialized
    /// into the folder's index file.
    /// </summary>
    internal struct FolderIndex
    {
        public readonly Guid[] FileIds;

        public readonly FolderLocation Folder;

        public FolderIndex(Guid[] fileIds, FolderLocation folder)
        {
            FileIds = fileIds;
            Folder = folder;
        }

        /// <summary>
        /// Header size plus the folder's serialized size plus 4 bytes plus 16 per file id; with 3
        /// ids the tail is 4 + 48 = 52 bytes. The same value sizes both the write stream and the
        /// buffer in CanArchiveFile.
        /// </summary>
        public int GetByteLength()
        {
            return ArchiveCommon.HeaderCodec.GetHeaderSize()
                + Folder.GetSerializedSize()
                + 0x4 + 16 * FileIds.Length;
        }

        /// <summary>
        /// Compares folders with IsSameFolder and the id arrays element by element, so the same ids
        /// in a different order do not match; any argument that is not a FolderIndex gives false.
        /// </summary>
        public bool IsSameIndex(object obj)
        {
            if (!(obj is FolderIndex))
            {
                return false;
            }
            var other = (FolderIndex) obj;
            if (!Folder.IsSameFolder(other.Folder))
            {
                return false;
            }
            if (FileIds.Length != other.FileIds.Length)
            {
                return false;
            }
            for (var t = 0; t < FileIds.Length; t++)
            {
                if (!FileIds[t].Equals(other.FileIds[t]))
                {
                    return false;
                }
            }
            return true;
        }
    }

    /// <summary>
    /// Purge gate for folders: CanArchiveFile makes sure an index file exists before archiving, and
    /// CanDeleteFolder removes it.
    /// </summary>
    internal class FolderIndexStore : IPurgeGate
    {
        /// <summary>
        /// A null drive is rejected at once, so later calls never check storage for null.
        /// </summary>
        internal FolderIndexStore(IArchiveStorage drive)
        {
            if (drive == null)
            {
                throw new ArgumentNullException("drive");
            }
            storage = drive;
        }

        private readonly IArchiveStorage storage;

        public bool CanArchiveFile(FolderLocation folder)
        {
            try
            {
                // An existing index file means it was already saved, so no write is needed. If
                // the existence check throws, it is only logged and the write is still attempted.
                if (File.Exists(StoragePathBuilder.GetFolderIndexPath(folder, storage.Drive().StoragePath)))
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                ArchiveLogs.ErrorLog.Error(ex, "Could not check for the existing index for the folder.");
            }
            // Reached when no index file was found or the existence check threw.
            var index = BuildIndex(folder);
            // A folder with no archive files needs no index, so it counts as archived without
            // anything being written.
            if (index.FileIds.Length == 0)
            {
                return true;
            }
            try
            {
                // The stream is opened for exactly the serialized length and the whole buffer is
                // written in one call; any failure is logged and reported as false.
                using (var writer = storage.OpenWriteStream(index.Folder, index.GetByteLength()))
                {
                    var buffer = new byte[index.GetByteLength()];
                    BinarySerializer.WriteArchiveIndex(index, buffer, 0);
                    writer.WriteBuffer(buffer, 0, buffer.Length);
                }
            }
            catch (Exception ex)
            {
                ArchiveLogs.ErrorLog.Error(ex, string.Format("Failed to save the index for a folder with archive files to disk."));
                return false;
            }
            return true;
        }

        /// <summary>
        /// The result of removing the folder's index decides whether the folder may be deleted.
        /// </summary>
        public bool CanDeleteFolder(FolderLocation folder)
        {
            return storage.RemoveFolderIndex(folder);
        }

        /// <summary>
        /// Looks up ids by the drive's media id, archive type, a media key built from media type
        /// and drive index, and the folder id.
        /// </summary>
        private FolderIndex BuildIndex(FolderLocation folder)
        {
            var media = folder.Drive.Media;
            return new FolderIndex(storage.GetArchiveIdsInRange(media.Id, media.ArchiveType, new MediaKey(media.MediaType, folder.Drive.Index), folder.FolderId).ToArray(), folder);
        }
    }

    /// <summary>
    /// Identifies one folder by its drive key and folder id.
    /// </summary>
    internal struct FolderLocation
    {
#pragma warning disable CA1051 // Do not declare visible instance fields
        public readonly ArchiveKey Drive;
#pragma warning restore CA1051 // Do not declare visible instance fields

#pragma warning disable CA1051 // Do not declare visible instance fields
        public readonly Guid FolderId;
#pragma warning restore CA1051 // Do not declare visible instance fields

        public FolderLocation(ArchiveKey drive, Guid folderId)
        {
            Drive = drive;
            FolderId = folderId;
        }

        public int GetSerializedSize()
        {
            return ArchiveCommon.HeaderCodec.GetHeaderSize()
                + ArchiveKey.GetSerializedSize()
                + 16;
        }

        /// <summary>
        /// Matches only when the drive keys agree by Matches and the folder ids are equal; any
        /// other type gives false.
        /// </summary>
        public bool IsSameFolder(object obj)
        {
            if (!(obj is FolderLocation))
            {
                return false;
            }
            var other = (FolderLocation) obj;
            return Drive.Matches(other.Drive)
                && FolderId == other.FolderId;
        }
    }

    /// <summary>
    /// Reads across several storage containers, each wrapped in a StorageContainerAdapter and keyed
    /// by its context id.
    /// </summary>
    internal class ContainerCatalog : ArchiveReaderBase
    {
        public ContainerCatalog(IRecordIndex mediaDescriptionsInfo, List<IArchiveContext> storageContainers)
        {
            if (mediaDescriptionsInfo == null)
            {
                throw new ArgumentNullException("mediaDescriptionsInfo");
            }
            if (storageContainers == null)
            {
                throw new ArgumentNullException("storageContainers");
            }
            // An empty list is rejected, and so is any null element met while the list is walked.
            if (storageContainers.Count < 1)
            {
                throw new ArgumentOutOfRangeException("storageContainers");
            }
            recordIndex = mediaDescriptionsInfo;
            foreach (var container in storageContainers)
            {
                if (container == null)
                {
                    throw new ArgumentOutOfRangeException("storageContainers");
                }
                // TryAdd keeps the first container for a repeated context id and drops later ones
                // without error.
                containers.TryAdd(container.ContextId(), new StorageContainerAdapter(container));
            }
        }

        private readonly IRecordIndex recordIndex;

        private readonly ConcurrentDictionary<Guid, IDriveManager> containers = new ConcurrentDictionary<Guid, IDriveManager>();

        /// <summary>
        /// Resolves a key to its stream info's media id and then to the container with that id.
        /// Results are cached per thread, null included when the key or media id is unknown, so a
        /// miss stays a miss for that thread's later lookups.
        /// </summary>
        protected override IDriveManager GetContainer(ArchiveCommon.ArchiveKey key)
        {
            if (!containerCache.Value.TryGetValue(key, out IDriveManager container))
            {
                if (recordIndex.TryGetInfo(key, out StreamInfo info))
                {
                    var mediaId = info.MediaId;
                    if (!containers.TryGetValue(mediaId, out container))
                    {
                        container = null;
                    }
                }
                containerCache.Value.Add(key, container);
            }
            return container;
        }

        /// <summary>
        /// ThreadLocal gives each thread its own plain Dictionary, so lookups and adds need no
        /// lock.
        /// </summary>
        private readonly ThreadLocal<Dictionary<ArchiveCommon.ArchiveKey, IDriveManager>> containerCache = new ThreadLocal<Dictionary<ArchiveCommon.ArchiveKey, IDriveManager>>(() =>
        {
            return new Dictionary<ArchiveCommon.ArchiveKey, IDriveManager>();
        });

        protected override IDriveManager GetContainer(Guid id)
        {
            return containers.First().Value;
        }

        public override void Open()
        {
            // Open, Close, Cleanup, GetInfo and CollectStatistics each walk a ToList snapshot of
            // the containers.
            foreach (var container in containers.Values.ToList())
            {
                container.Start();
            }
        }

        public override void Close()
        {
            foreach (var container in containers.Values.ToList())
            {
                container.Stop();
            }
        }

        /// <summary>
        /// Concatenates the ranges reported by every container into one info object.
        /// </summary>
        public override ArchiveCommon.ArchiveInfo2 GetInfo()
        {
            var list = containers.Values.ToList();
            var ranges = new List<ArchiveCommon.ArchiveRange>();
            foreach (var container in list)
            {
                ranges.AddRange(container.Enumerate());
            }
            return new ArchiveCommon.ArchiveInfo2(ranges);
        }

        public void Cleanup()
        {
            foreach (var container in containers.Values.ToList())
            {
                container.Flush();
            }
        }

        public SerializedCache GetMediaInfo()
        {
            return recordIndex.CreateSnapshot();
        }

        /// <summary>
        /// Adds one cursor from each container into a queue-size accumulator and returns it.
        /// </summary>
        public ArchiveCommon.ArchiveCursor CollectStatistics()
        {
            var list = containers.Values.ToList();
            var sizes = new ArchiveCommon.ArchiveQueueSizes();
            foreach (var container in list)
            {
                sizes.Add(container.OpenCursor());
            }
            return sizes;
        }
    }

    internal class AsyncDeleteExecutor : Gardalor.Util.AsyncExecutor
    {
        public AsyncDeleteExecutor(string name) : base(name, 1, 128)
        {
        }
    }

    /// <summary>
    /// Keeps DriveSpaceInfo copies made once in the constructor; afterwards the list itself does
    /// not change, only each entry's UsedBytes.
    /// </summary>
    internal class SpaceAllocator : IArchiveReaderFactory
    {
        public SpaceAllocator(IEnumerable<IArchiveStorage> storageDrives)
        {
            if (storageDrives == null)
            {
                throw new ArgumentNullException("storageDrives");
            }
            foreach (var drive in storageDrives)
            {
                drives.Add(new DriveSpaceInfo(drive.Drive()));
            }
        }

        /// <summary>
        /// Returns the bytes that may be written: the smaller of free space minus keep-free bytes
        /// minus 2 GiB, and maximum storage minus tracked used bytes minus occupied bytes, or 0
        /// when that falls below requiredBytes. Example: 50 GiB free and 10 GiB keep-free give 38
        /// GiB; 100 GiB maximum, 20 GiB used and 70 GiB occupied give 10 GiB; with 12 GiB required
        /// the result is 0.
        /// </summary>
        public TimedFlag CreateReader(IArchiveStorage storageDrive, long requiredBytes)
        {
            if (storageDrive == null)
            {
                throw new ArgumentNullException("storageDrive");
            }
            // First throws InvalidOperationException if this drive was not among those given to
            // the constructor.
            var driveInfo = drives.First(storageDriveInfo => storageDriveInfo.DriveId == storageDrive.Drive().DriveId);
            var maxFreeStorage = 0L;
            // Each of the two drive queries is bracketed by Start and Stop on this logger.
            var logger = new SlowOperationLogger(100);
            logger.Start("");
            var available = storageDrive.TryGetAvailableSpaceInBytes(out long availableBytes);
            logger.Stop("TryGetAvailableSpaceInBytes");
            // If free space could not be read, the free-space bound stays 0 and the returned flag
            // carries false.
            if (available)
            {
                maxFreeStorage = availableBytes - driveInfo.KeepFreeBytes - 2L * 1024 * 1024 * 1024;
            }
            // UsedBytes is read under the same lock that SetLimit and Trim use to change it.
            lock (syncRoot)
            {
                var remaining = driveInfo.MaxStorageBytes - driveInfo.UsedBytes;
                logger.Start("");
                remaining -= storageDrive.DriveUsage().GetDriveOccupiedBytes();
                logger.Stop("GetDriveOccupiedBytes");
                if (remaining < maxFreeStorage)
                {
                    maxFreeStorage = remaining;
                }
                // With a non-negative requiredBytes this also turns a negative bound into 0.
                if (maxFreeStorage < requiredBytes)
                {
                    maxFreeStorage = 0;
                }
            }
            return new TimedFlag(available, maxFreeStorage);
        }

        /// <summary>
        /// Adds bytes to the tracked used count of each entry with this drive id; an unknown id
        /// changes nothing.
        /// </summary>
        public void SetLimit(Guid driveId, long bytes)
        {
            foreach (var drive in drives)
            {
                if (drive.DriveId == driveId)
                {
                    lock (syncRoot)
                    {
                        drive.UsedBytes += bytes;
                    }
                }
            }
        }

        /// <summary>
        /// Subtracts bytes from the tracked used count, reversing SetLimit.
        /// </summary>
        public void Trim(Guid driveId, long bytes)
        {
            foreach (var drive in drives)
            {
                if (drive.DriveId == driveId)
                {
                    lock (syncRoot)
                    {
                        drive.UsedBytes -= bytes;
                    }
                }
            }
        }

        private readonly List<DriveSpaceInfo> drives = new List<DriveSpaceInfo>();

        /// <summary>
        /// Copies the drive's settings and adds UsedBytes, which starts at 0.
        /// </summary>
        private class DriveSpaceInfo : Gardalor.NewArchive.StorageDriveInfo
        {
            public long UsedBytes;

            public DriveSpaceInfo(Gardalor.NewArchive.StorageDriveInfo info)
                : base(info.DriveId, info.StoragePath, info.KeepFreeBytes, info.MaxStorageBytes, info.OneFileLengthInBytes, info.EmergencyDrive, false, 10)
            {
            }
        }

        private readonly object syncRoot = new object();
    }
}

namespace ArchiveStorage
{
    /// <summary>
    /// Groups a storage drive with a list of record handles and a restorer session that is set
    /// later through SetSession.
    /// </summary>
    internal class DriveBatch
    {
        private readonly IArchiveStorage drive;

        public IArchiveStorage GetDrive()
        {
            return drive;
        }

        /// <summary>
        /// The list is kept as passed, so the caller's later changes show through GetHandles.
        /// </summary>
        private readonly List<nint> handles;

        public List<nint> GetHandles()
        {
            return handles;
        }

        private IndexlessFileRestorer session;

        public IndexlessFileRestorer GetSession()
        {
            return session;
        }

        public void SetSession(IndexlessFileRestorer value)
        {
            session = value;
        }

        public DriveBatch(IArchiveStorage drive, List<nint> handles)
        {
            this.drive = drive;
            this.handles = handles;
        }
    }
}
