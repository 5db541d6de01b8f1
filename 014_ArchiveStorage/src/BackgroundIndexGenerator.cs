/*
 * Runs a worker thread that calls the base ProcessArchiveIndexes every 500 ms, and writes index
 * files to storage on request. Shutdown is coordinated through a stop flag and a completion event.
 * HasCapacityFor raises the flag under SyncRoot, and the worker reads it under the same lock. The
 * worker then makes one last pass with the flag set, signals the event and exits, after which the
 * caller hands each associated folder to the purge gate. When StorageDrive.IsStorageAvailable
 * returns true, the constructor starts no thread and the public methods return at once.
 */
using Gardalor.NewArchive;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Gardalor.Util;

namespace ArchiveStorage
{
    internal class BackgroundIndexGenerator : IndexManagerBase
    {
        private readonly IPurgeGate purgeGate;
        private readonly ManualResetEvent completedEvent = new ManualResetEvent(false);
        private Boolean stopRequested;

        public BackgroundIndexGenerator(IArchiveStorage storage, IPurgeGate gate, ArchiveIndexFinder indexFinder, IHandleTable handleTable, IEventListener eventListener, AgeClassifier classifier)
            : base(storage, indexFinder, handleTable, eventListener, classifier)
        {
            // On this early return purgeGate stays null and no thread starts. HasCapacityFor and
            // TryAttach test the same condition before going further.
            if (StorageDrive.IsStorageAvailable())
            {
                return;
            }

            if (gate == null)
            {
                throw new ArgumentNullException("folderIndexGenerator");
            }

            this.purgeGate = gate;

            ThreadWrapper.Run(this.ThreadProc, "ArchiveIndexGenerator Thread");
        }

        public override Boolean HasCapacityFor(int timeout)
        {
            lock (this.SyncRoot)
            {
                this.stopRequested = true;
            }

            // Если индекс не инициализирован, в этом нет смысла.
            if (StorageDrive.IsStorageAvailable())
            {
                return true;
            }

            // Returns false if the worker has not signalled within the timeout, but the folders
            // are handed to the purge gate either way.
            Boolean completed = this.completedEvent.WaitOne(timeout);

            lock (this.SyncRoot)
            {
                this.ArchiveAccumulatedFolders();
            }

            return completed;
        }

        public override Boolean TryAttach(ArchiveIndex index, ArchiveDirectory[] directories)
        {
            if (StorageDrive.IsStorageAvailable())
            {
                return false;
            }

            try
            {
                // The buffer is sized from the index's serialized size plus every directory's
                // size. The serializer fills it from offset 0, and it is then written in one call
                // keyed by the index key.
                int size = index.CalculateSerializedSize() + directories.Sum(item => item.ComputeSize());
                // Здесь строится «плоский» байтовый массив индекса
                Byte[] buffer = new Byte[size];

                BinarySerializer.WriteFileCollection(index, directories, buffer, 0);

                using (IArchiveWriter writer = StorageDrive.OpenWriteStream(index.Key, size))
                {
                    writer.WriteBuffer(buffer, 0, size);
                }
            }
            catch (Exception e)
            {
                // Any failure in sizing, serializing or writing lands here. CanRemoveFolder is
                // called with the key before logging, and false tells the caller no index was
                // saved.
                StorageDrive.CanRemoveFolder(index.Key);
                ArchiveLogs.ErrorLog.LogError(e, "Could not save the archive index to the disk.");

                return false;
            }

            return true;
        }

        //  Thread unsafe
        private void ArchiveAccumulatedFolders()
        {
            // Groups folder IDs by the location's Description, so each description and folder pair
            // reaches the purge gate once, however many associations point at it.
            Dictionary<ArchiveKey, List<Guid>> foldersByKey = new Dictionary<ArchiveKey, List<Guid>>();

            foreach (KeyValuePair<FileLocation, IndexAssociation> pair in this.ArchiveHolder.Associations.Enumerate())
            {
                FileLocation location = pair.Key;
                List<Guid> folderIds;

                if (!foldersByKey.TryGetValue(location.Description, out folderIds))
                {
                    folderIds = new List<Guid>();
                    foldersByKey[location.Description] = folderIds;
                }

                if (!folderIds.Contains(location.FolderId))
                {
                    folderIds.Add(location.FolderId);
                }
            }

            foreach (KeyValuePair<ArchiveKey, List<Guid>> entry in foldersByKey)
            {
                foreach (Guid folderId in entry.Value)
                {
                    FolderLocation folder = new FolderLocation(entry.Key, folderId);

                    this.purgeGate.CanArchiveFile(folder);
                }
            }
        }

        private void ThreadProc(ThreadArgs args)
        {
            try
            {
                while (args.IsNotCanceled)
                {
                    Boolean stopping;

                    lock (this.SyncRoot)
                    {
                        stopping = this.stopRequested;
                    }

                    try
                    {
                        this.ProcessArchiveIndexes(stopping);
                    }
                    catch (Exception e)
                    {
                        ArchiveLogs.ErrorLog.LogError(e, "Error in in the process of accumulated files.");
                    }

                    // The pass above already ran with stopping set, so the event is signalled only
                    // after that final pass. An exception in a pass is logged and does not end the
                    // loop.
                    if (stopping)
                    {
                        this.completedEvent.Set();
                        break;
                    }

                    Thread.Sleep(500);
                }
            }
            catch (Exception e)
            {
                ArchiveLogs.ErrorLog.LogError(e, "Error in ArchiveInDexGenerator Thread");
            }
        }
    }
}
