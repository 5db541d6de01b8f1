/*
 * Adapts a dataflow BufferBlock of raw frames to an async enumerator. Each MoveNextAsync waits up
 * to one minute for the next frame and exposes it through Current. An AlternateRawFrame in the
 * queue, a timeout or a cancellation ends the sequence for good.
 */
using Gardalor.RealTimeFrameProviding;
using System;
using System.Threading.Tasks;
using System.Threading.Tasks.Dataflow;

namespace AgentCore
{
    class FrameReader : IFrameEnumerator
    {
        private static readonly TimeSpan ReceiveTimeout = TimeSpan.FromMinutes(1);
        readonly BufferBlock<RawFrameWrapper> queue;
        /// <summary>
        /// Set once the sequence ends, so later MoveNextAsync calls return false without reading
        /// the queue again.
        /// </summary>
        bool completed;
        RawFrameWrapper current;
        public FrameReader(BufferBlock<RawFrameWrapper> queue)
        {
            this.queue = queue;
        }

        public RawFrameWrapper Current
        {
            get { return current; }
            private set { current = value; }
        }

        public async Task<bool> MoveNextAsync()
        {
            if (completed)
            {
                return false;
            }

            try
            {
                var tempFrame = await queue.ReceiveAsync(ReceiveTimeout);

                // The end marker is never exposed, so Current keeps the frame before it.
                if (tempFrame is AlternateRawFrame)
                {
                    completed = true;

                    return false;
                }

                Current = tempFrame;

                return true;
            }
            catch (TaskCanceledException)
            {
                completed = true;

                return false;
            }
            catch (TimeoutException)
            {
                completed = true;

                return false;
            }
        }
    }
}
