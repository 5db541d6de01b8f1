/*
 * Routes frames and index lookups to drive managers, and keeps per-key queues of pending chunks.
 * ArchiveReaderBase leaves container lookup and lifecycle to subclasses. KeyedQueueStore lazily
 * creates one ConcurrentQueue per ArchiveKey and reports the total queued count as its weight.
 */
using ArchiveCommon;
using System;
using System.Collections.Concurrent;
using System.Linq;

namespace ArchiveStorage
{
    #region ArchiveReaderBase

    internal abstract class ArchiveReaderBase: IFrameReader, IContainerReader, IArchiveReadable
    {
        protected abstract IDriveManager GetContainer(ArchiveCommon.ArchiveKey path);

        protected abstract IDriveManager GetContainer(Guid cameraId);

        #region Reader

        public void ReadMedia(ChunkReader mediaFrame)
        {
            // The container lookup is timed with a SlowOperationLogger before the frame is passed
            // on through Assign.
            var sp = new SlowOperationLogger(1500);
            sp.Start(string.Empty);
            IDriveManager mc = this.GetContainer(mediaFrame.CameraId);
            sp.Stop("ArchiveWriterReadingBase.GetMediaContainer");
            mc.Assign(mediaFrame);
        }

        public bool IsReady(Guid cameraId, int sensitivityInMs = 20000)
        { return this.GetContainer(cameraId).Reserve(cameraId, sensitivityInMs); }

        public ILayerSource<ArchiveCommon.ArchiveKey> GetIndex(ArchiveCommon.ArchiveKey path, bool isDriveUsed = false)
        {
            IDriveManager mc = this.GetContainer(path);

            // When no container exists for the key, null is returned instead of a search result,
            // so callers must check for it.
            if (mc == null)
            {
                return null;
            }

            return mc.Search(path, isDriveUsed);
        }

        #endregion Reader

        #region Lifecycle

        public abstract void Open();

        public abstract void Close();

        public abstract ArchiveInfo2 GetInfo();

        #endregion Lifecycle
    }

    #endregion ArchiveReaderBase

    internal class KeyedQueueStore: IChannelScheduler
    {
        /// <summary>
        /// Sums queue lengths across all keys at call time; the counts can change while it runs.
        /// </summary>
        public int GetWeight()
        { return this.streamsQueue.Sum(slimQueue => slimQueue.Value.Count); }

        /// <summary>
        /// GetOrAdd yields the same queue on repeated calls with a key, so every KeyedQueue for
        /// that key shares it.
        /// </summary>
        public KeyedQueue GetSchedule(ArchiveCommon.ArchiveKey path)
        { return new KeyedQueue(this.streamsQueue.GetOrAdd(path, this.CreateStreamFramesContainer), path); }

        private ConcurrentQueue<ChunkReader> CreateStreamFramesContainer(ArchiveCommon.ArchiveKey path)
        { return new ConcurrentQueue<ChunkReader>(); }

        /// <summary>
        /// Returns true from the first GetSchedule call for a key onward; no member here removes
        /// entries.
        /// </summary>
        public bool IsScheduled(ArchiveCommon.ArchiveKey path)
        { return this.streamsQueue.ContainsKey(path); }

        private readonly ConcurrentDictionary<ArchiveCommon.ArchiveKey, ConcurrentQueue<ChunkReader>> streamsQueue =
            new ConcurrentDictionary<ArchiveCommon.ArchiveKey, ConcurrentQueue<ChunkReader>>();
    }
}
