/*
 * Keeps a set of drive ids marked as blocked, guarded by one lock so that callers on several
 * threads share one list. HasLock with recheck probes the drive through its storage and refreshes
 * the mark. Without recheck it only reads the mark. ReleaseLock marks a drive and AcquireLock
 * unmarks it. With neverBlock set, no path ever adds a mark, so the list stays empty.
 */
using System;
using System.Collections.Generic;

namespace ArchiveStorage
{
    class DriveBlockList : IItemLockManager
    {
        private readonly List<IArchiveStorage> storages;
        private readonly Object syncRoot = new Object();
        /// <summary>
        /// Holds each id at most once, because every adding path first checks for the id or removes
        /// it.
        /// </summary>
        private readonly List<Guid> blockedDrives = new List<Guid>();
        private readonly bool neverBlock;

        public DriveBlockList(List<IArchiveStorage> storages, bool neverBlock)
        {
            this.storages = storages;
            this.neverBlock = neverBlock;
        }

        public bool HasLock(Guid driveId, bool recheck)
        {
            lock (syncRoot)
            {
                if (recheck)
                {
                    // Dropping the old mark first means a drive that has come back ends up
                    // unmarked, and one still missing is re-added exactly once.
                    if (blockedDrives.Contains(driveId))
                    {
                        blockedDrives.Remove(driveId);
                    }

                    if (!IsDriveAvailable(driveId))
                    {
                        if (!neverBlock)
                        {
                            blockedDrives.Add(driveId);
                        }

                        return false;
                    }

                    return true;
                }

                // No storage is probed here, so an id that was never marked counts as unblocked.
                return !blockedDrives.Contains(driveId);
            }
        }

        public void ReleaseLock(Guid driveId)
        {
            // Checked before taking the lock, since neverBlock is readonly.
            if (neverBlock)
            {
                return;
            }

            lock (syncRoot)
            {
                if (!blockedDrives.Contains(driveId))
                {
                    blockedDrives.Add(driveId);
                }
            }
        }

        public void AcquireLock(Guid driveId)
        {
            lock (syncRoot)
            {
                if (blockedDrives.Contains(driveId))
                {
                    blockedDrives.Remove(driveId);
                }
            }
        }

        private bool IsDriveAvailable(Guid driveId)
        {
            // A drive with no matching storage counts as unavailable. If several storages match,
            // List.Find returns the first in list order.
            IArchiveStorage storage = storages.Find(storageDr =>
                {
                    Guid id = storageDr.Drive().DriveId;
                    return id.Equals(driveId);
                });

            if (storage == null)
            {
                return false;
            }

            // Availability means only that the space query succeeds; the byte count it returns is
            // discarded.
            return storage.TryGetAvailableSpaceInBytes(out _);
        }
    }
}
