/*
 * Holds the finished chunks of one session between the frame producer and the playlist and segment
 * requests. Enqueue parks new chunks in a pending queue. CreatePlaylist trims chunks that were
 * already fetched, moves pending chunks into the listed window and builds a playlist from that
 * window. GetSegment serves a listed chunk by name and wraps each chunk once as a PackedSegment.
 * All state is guarded by syncRoot, and canAcceptSegments slows producers while the pending queue
 * is long.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using SymeZo.Hls;

namespace CameraStreamsStatistics
{
    /// <summary>
    /// Глобальный Буффер
    /// </summary>
    internal class HlsSegmentManager
    {
        /// <summary>
        /// Sequence number of the first listed segment. It starts at 0 and grows by each count
        /// trimmed in RemoveSentSegments.
        /// </summary>
        private long mediaSequence;

        /// <summary>
        /// Опции
        /// </summary>
        private readonly HlsParameters parameters;

        /// <summary>
        /// Set only by CreatePlaylist, under the same lock that fills segments, so it is already
        /// set whenever GetSegment finds a name.
        /// </summary>
        private MediaPlaylist playlist;

        private bool archiveEnded;

        /// <summary>
        /// Создание данных
        /// </summary>
        private readonly object syncRoot = new object();

        /// <summary>
        /// Starts open. UpdateQueueState closes it when more than 18 chunks are pending and opens
        /// it again once they drop, which pauses WaitForSegment callers.
        /// </summary>
        private readonly ManualResetEvent canAcceptSegments = new ManualResetEvent(true);

        /// <summary>
        /// Вновь созданные, не помещённые в список
        /// </summary>
        private readonly Queue<HlsChunk> pendingSegments = new Queue<HlsChunk>();

        /// <summary>
        /// Сегменты
        /// </summary>
        private readonly List<HlsChunk> segments = new List<HlsChunk>();

        /// <summary>
        /// Упакованные в HLS, не помещённые в список
        /// </summary>
        private readonly List<PackedSegment> packedSegments = new List<PackedSegment>();

        public HlsSegmentManager(HlsParameters parameters)
        {
            if (parameters == null) { throw new ArgumentNullException("parameters"); }
            this.parameters = parameters;
        }

        public bool WaitForSegment(int millisecondsTimeout)
        {
            return canAcceptSegments.WaitOne(millisecondsTimeout);
        }

        public void Enqueue(HlsChunk segment)
        {
            lock (syncRoot)
            {
                pendingSegments.Enqueue(segment);
                UpdateQueueState();
            }
        }

        public void MarkArchiveEnded()
        {
            lock (syncRoot)
            {
                archiveEnded = true;
            }
        }

        /// <summary>
        /// Вытащить сегмент по его имени
        /// </summary>
        /// <param name="filename">Имя сегмента</param>
        /// <returns></returns>
        public PackedSegment GetSegment(string filename)
        {
            lock (syncRoot)
            {
                var findSegment = segments.Find(segment => segment.Name == filename);
                // Only names still in the listed window are found, so trimmed chunks throw here.
                if (findSegment == null)
                {
                    throw new HlsException($"Segment by name:({filename}) not found");
                }

                //Put seqment in queue
                if (!packedSegments.Exists(item => item.Segment == findSegment))
                {
                    // Each chunk is wrapped once, with the current playlist duration as the base
                    // of its lifetime.
                    packedSegments.Add(new PackedSegment(playlist.GetDuration(), findSegment));
                }

                var findSegmentHls = packedSegments.Find(item => item.Segment == findSegment);
                // IsExpired stays false until Start has given the wrapper a packing time.
                if (findSegmentHls.IsExpired())
                {
                    throw new HlsException($"Packed Segment by name:({filename}) time is over");
                }

                return findSegmentHls;
            }
        }

        public MediaPlaylist CreatePlaylist(string name)
        {
            lock (syncRoot)
            {
                // The order matters. Trimming first makes room in the window so pending chunks can
                // move in, and the gate is then recomputed from the shorter pending queue.
                RemoveSentSegments();
                MovePendingSegments();
                UpdateQueueState();
                playlist = new MediaPlaylist(segments, mediaSequence, parameters.IsArchiveMode, archiveEnded);
                return playlist;
            }
        }

        private void RemoveSentSegments()
        {
            var lastPacked = packedSegments.LastOrDefault();
            // Trims only when more than 4 segments are listed; everything up to and including the
            // last one packed is dropped, but the newest listed segment is always kept, e.g.
            // packed index 2 removes 3 and adds 3 to the media sequence.
            if (lastPacked != null && segments.Count > 4)
            {
                // IndexOf gives -1 if the last packed chunk was already trimmed, which makes count
                // 0, so nothing is removed.
                var index = segments.IndexOf(lastPacked.Segment);
                var count = Math.Min(index + 1, segments.Count - 1);
                segments.RemoveRange(0, count);
                mediaSequence = mediaSequence + count;
            }

            // ToList takes a snapshot, because removing from packedSegments while enumerating it
            // would throw.
            foreach (var expired in packedSegments.Where(itemSegment => itemSegment.IsExpired()).ToList())
            {
                packedSegments.Remove(expired);
            }
        }

        private void MovePendingSegments()
        {
            // Moving continues while 6 or fewer are listed, so this step fills the window to at
            // most 7 entries.
            while (pendingSegments.Any() && segments.Count <= 6)
            {
                var segment = pendingSegments.Dequeue();
                segments.Add(segment);
            }
        }

        private void UpdateQueueState()
        {
            // 19 or more pending chunks close the gate, and 18 or fewer open it.
            if (pendingSegments.Count > 18)
            {
                canAcceptSegments.Reset();
                return;
            }
            canAcceptSegments.Set();
        }
    }
}
