/*
 * Pulls frames one at a time from a shared BufferBlock and exposes each through CurrentFrame. Each
 * MoveToNextFrameAsync call waits up to one minute for the next item. A StopEnumeratorFrame, a
 * timeout or a cancellation ends the enumeration permanently.
 */
using System;
using System.Threading.Tasks;
using System.Threading.Tasks.Dataflow;
using ArchiveEpisodesAgent.ArchiveEpisodes;
using ArchiveEpisodesAgent.WebSockets.Frames;
using Gardalor.RealTimeFrameProviding;

namespace ArchiveEpisodesAgent.WebSockets
{
    /// <summary>
    /// BufferBlock Enumerator
    /// </summary>
    internal class BufferBlockEnumerator : IFramesEnumerator
    {
        /// <summary>
        /// If no frame arrives within one minute, the enumerator treats the stream as finished.
        /// </summary>
        private static readonly TimeSpan WaitForFrameTimeout = TimeSpan.FromMinutes(1);
        private readonly BufferBlock<RawFrameWrapper> _framesBufferBlock;
        /// <summary>
        /// Once set, every later call returns false without reading the block again.
        /// </summary>
        private bool _isDone;

        public BufferBlockEnumerator(BufferBlock<RawFrameWrapper> framesBufferBlock)
        {
            _framesBufferBlock = framesBufferBlock;
        }

        public RawFrameWrapper CurrentFrame { get; private set; }

        public async Task<bool> MoveToNextFrameAsync()
        {
            if (_isDone)
            {
                return false;
            }

            try
            {
                // ReceiveAsync with a timeout fails with TimeoutException, which the catch block
                // below handles the same way as a cancellation.
                var frame = await _framesBufferBlock.ReceiveAsync(WaitForFrameTimeout);
                if (frame is StopEnumeratorFrame)
                {
                    _isDone = true;
                    return false;
                }

                // Set only for real frames, so after the end it still holds the last frame
                // received.
                CurrentFrame = frame;

                return true;
            }
            catch (Exception ex) when (ex is TaskCanceledException || ex is TimeoutException)
            {
                _isDone = true;
                return false;
            }
        }
    }
}
