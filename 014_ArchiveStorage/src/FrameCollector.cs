/*
 * Buffers downloaded frames so they are released in groups that each begin with a key frame. Every
 * video frame first goes to a DownloadTracker, and frames are only kept once it reports Processed
 * or Completed. Kept frames gather in pendingFrames until the next key frame moves them to
 * readyFrames, which TryDequeue empties; a flush takes both lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor.Archiving.ExternalSync;
using Gardalor.RealTimeFrameProviding;

namespace ArchiveStorage
{
    internal class FrameCollector : IFrameBuffer
    {
        protected List<RawFrameWrapper> pendingFrames;

        protected List<RawFrameWrapper> readyFrames;

        private readonly IDownloadedFrame downloadTracker;
        private bool hasKeyFrame;

        public DownloadedState State
        {
            get { return downloadTracker.DownloadState; }
        }

        public FrameCollector(ITimeRange range, DateTime? lastFrameTime)
        {
            pendingFrames = new List<RawFrameWrapper>();
            readyFrames = new List<RawFrameWrapper>();
            downloadTracker = new DownloadTracker(range, lastFrameTime);
        }

        public DateTime Timestamp
        {
            get { return downloadTracker.GetDownloadTime(); }
        }

        public bool TryDequeue(out RawFrameWrapper[] frames, bool flush)
        {
            if (flush)
            {
                readyFrames.AddRange(pendingFrames);
                pendingFrames.Clear();
            }
            frames = readyFrames.ToArray();
            readyFrames.Clear();
            return frames.Length != 0;
        }

        public void Push(RawFrameWrapper frame)
        {
            bool flag = frame.IsVideoFrame();
            if (flag)
            {
                downloadTracker.ProcessRawFrame(frame);
            }
            // Frames that are not video skip the tracker but are still kept once the state allows
            // it, so they stay inside the current group.
            if (downloadTracker.DownloadState == DownloadedState.Processed || downloadTracker.DownloadState == DownloadedState.Completed)
            {
                if (flag && !frame.IsDependentFrame())
                {
                    // The first key frame only opens a group, and each later one closes the
                    // previous group. For example, K1 P P K2 moves K1 P P to readyFrames and
                    // leaves K2 pending.
                    if (hasKeyFrame)
                    {
                        readyFrames.AddRange(pendingFrames);
                        pendingFrames.Clear();
                    }
                    else
                    {
                        hasKeyFrame = true;
                    }
                }
                pendingFrames.Add(frame);
                TrimOverflow();
            }
        }

        private void TrimOverflow()
        {
            // When either list passes 3000 frames, everything buffered is dropped and grouping
            // restarts at the next key frame.
            if (pendingFrames.Count > 3000 || readyFrames.Count > 3000)
            {
                pendingFrames.Clear();
                readyFrames.Clear();
                hasKeyFrame = false;
            }
        }
    }
}
