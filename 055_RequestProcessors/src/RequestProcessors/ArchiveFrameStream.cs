/*
 * Turns an asynchronous archive search into a pull-style frame reader bounded by a start and an
 * end time. The searcher pushes results through OnSearchResult into a queue. MoveNextAsync pulls
 * from that queue and exposes each frame through CurrentFrame until a frame passes the end time,
 * the search finishes or fails, or the token is cancelled. A null queue item is only a wake-up
 * signal that tells the reader to check the finished and failed flags.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Gardalor;
using Gardalor.NewArchive;
using Gardalor.RealTimeFrameProviding;

namespace RequestProcessors
{
    public class ArchiveFrameStream : IRawFrameReader, IDisposable
    {
        private readonly ServerCore.ArchiveSearcher searcher;

        private readonly CancellationToken cancellationToken;

        private readonly DateTime startTime;

        private readonly DateTime endTime;

        private bool isCompleted;

        private bool hasFailed;

        private bool isSearchFinished;

        private readonly AsyncDataQueue<RawFrameWrapper> frameQueue =
            new AsyncDataQueue<RawFrameWrapper>(100, false, false);

        private RawFrameWrapper currentFrame;

        public ArchiveFrameStream(ServerCore.ArchiveSearcher archiveSearcher,
            DateTime start, DateTime end, CancellationToken token)
        {
            searcher = archiveSearcher;
            cancellationToken = token;
            startTime = start;
            endTime = end;
            // The handler is set before the search starts, so results reach the queue from the
            // very first one.
            searcher.SetResultHandler((searchId, notification) => OnSearchResult(notification));
            searcher.StartSearch(true, 1.0, false, true, 32,
                ServerCore.NetworkAddressHelper.LocalAddress, SearchTypes.AfterTime, start, false, false, false);
        }

        public async Task<bool> MoveNextAsync()
        {
            // Once isCompleted is set, later calls return false without touching the queue.
            while (!isCompleted && !cancellationToken.IsCancellationRequested)
            {
                var frame = await frameQueue.DequeueAsync(cancellationToken);
                if (frame != null)
                {
                    // Example: with endTime 10:00:00, a frame stamped 10:00:01 ends the stream and
                    // is never exposed.
                    if (frame.TimeStamp > endTime)
                    {
                        break;
                    }

                    SetCurrentFrame(frame);
                    if (CurrentFrame().IsVideoFrame())
                    {
                        // Only video frames trigger the idle check, which starts a new search from
                        // startTime.
                        RestartSearchIfIdle();
                    }

                    return true;
                }

                if (isSearchFinished)
                {
                    break;
                }

                if (hasFailed)
                {
                    throw new ArchiveSearchFailedException();
                }
            }

            isCompleted = true;
            return false;
        }

        public RawFrameWrapper CurrentFrame() => currentFrame;

        public void Dispose()
        {
            searcher.Stop();
            searcher.Dispose();
            frameQueue.Dispose();
        }

        private void OnSearchResult(ServerCore.ArchiveSearchNotification notification)
        {
            try
            {
                if (notification == null)
                {
                    return;
                }

                if (((ServerCore.IFrameSearchResult)notification).FoundFrame != null)
                {
                    // The found frame arrives together with the frames it depends on, and all of
                    // them are queued in the order given.
                    foreach (var frame in ((ServerCore.IFrameSearchResult)notification).FoundFrame.FrameWithDepends)
                    {
                        frameQueue.Enqueue(frame);
                    }
                }
                else
                {
                    if (notification.IsSearchFinished == true)
                    {
                        isSearchFinished = true;
                    }
                    else
                    {
                        hasFailed = true;
                    }

                    // The null is enqueued after the flag is set, so the waiting reader sees the
                    // updated state when it wakes.
                    frameQueue.Enqueue(null);
                }
            }
            catch (Exception)
            {
                // No null is queued here, so the reader only sees this failure when it next
                // dequeues a null item.
                hasFailed = true;
            }
        }

        private void SetCurrentFrame(RawFrameWrapper frame) => currentFrame = frame;

        private void RestartSearchIfIdle()
        {
            if (!searcher.IsIdle())
            {
                return;
            }

            searcher.StartSearch(true, 1.0, false, true, 32,
                ServerCore.NetworkAddressHelper.LocalAddress, SearchTypes.AfterTime, startTime, false, false, false);
        }
    }
}
