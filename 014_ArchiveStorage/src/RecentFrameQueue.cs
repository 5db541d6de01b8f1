/*
 * Keeps the most recent frames up to a fixed capacity and drops the oldest first. It also stores a
 * last-cleared time that Reset sets to one minute before the current UTC time. GetFrames returns
 * the live queue rather than a copy, so callers that enqueue directly bypass the capacity check.
 */
using System;
using System.Collections.Generic;

namespace ArchiveStorage
{
    public class RecentFrameQueue
    {
        private readonly int capacity;
        private readonly Queue<ArchiveCommon.EventRecord> frames = new Queue<ArchiveCommon.EventRecord>(1024);
        private DateTime lastClearedAt;

        public Queue<ArchiveCommon.EventRecord> GetFrames()
        {
            return frames;
        }

        public DateTime GetLastClearedAt()
        {
            return lastClearedAt;
        }

        public void SetLastClearedAt(DateTime value)
        {
            lastClearedAt = value;
        }

        public RecentFrameQueue(int capacity)
        {
            this.capacity = capacity;
        }

        public void Reset()
        {
            lastClearedAt = DateTime.UtcNow.AddMinutes(-1.0);
            frames.Clear();
        }

        public void AddFrame(ArchiveCommon.EventRecord frame)
        {
            // Example: with capacity 3 holding a, b and c, adding d drops a. Capacity must be at
            // least 1, because with 0 this would dequeue from an empty queue and throw.
            if (frames.Count == capacity)
            {
                frames.Dequeue();
            }
            frames.Enqueue(frame);
        }

        public int GetCount()
        {
            return frames.Count;
        }
    }
}
