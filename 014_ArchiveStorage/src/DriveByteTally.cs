/*
 * Keeps a running byte count per drive under one lock, until Commit empties every count. SetOffset
 * adds to the total rather than replacing it: calls with 100 and then 50 make GetOffset return
 * 150. A drive never set, or set only before the last Commit, reads as 0.
 */
using System;
using System.Collections.Generic;

namespace ArchiveStorage
{
    class DriveByteTally : IOffsetTracker
    {
        public Int64
            GetOffset(Guid driveId)
        {
            lock (syncRoot)
            {
                if (!offsets.TryGetValue(driveId, out Int64 offset))
                {
                    offset = 0;
                }

                return offset;
            }
        }

        public void
            SetOffset(Guid driveId, Int64 bytes)
        {
            lock (syncRoot)
            {
                if (!offsets.TryGetValue(driveId, out Int64 current))
                {
                    current = 0;
                }

                offsets[driveId] =
                    current + bytes;
            }
        }

        public void
            Commit()
        {
            lock (syncRoot)
            {
                offsets.Clear();
            }
        }

        private readonly Dictionary<Guid, Int64> offsets = new Dictionary<Guid, Int64>();
        private readonly Object syncRoot = new Object();
    }
}
