/*
 * Pairs a ConcurrentQueue of ChunkReader items with the ArchiveKey it belongs to, as handed out by
 * KeyedQueueStore.GetSchedule.
 */
using ArchiveCommon;
using System.Collections.Concurrent;

namespace ArchiveStorage
{
    internal class KeyedQueue
    {
        public readonly ConcurrentQueue<ChunkReader> queue;
        public readonly ArchiveCommon.ArchiveKey key;

        public KeyedQueue(ConcurrentQueue<ChunkReader> frames, ArchiveCommon.ArchiveKey path)
        {
            this.queue = frames;
            this.key = path;
        }
    }
}
