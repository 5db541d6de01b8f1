using Gardalor.RealTimeFrameProviding;

using Serilog;

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Threading.Tasks.Dataflow;

namespace AgentCore
{
    /// <summary>
    /// Keeps one bounded frame buffer per channel, keyed by channel id.
    /// </summary>
    internal class RawFrameRouter : IFrameBufferRegistry
    {
		#region Public interface


        public IFrameEnumerator GetFrameEnumerator(Guid channelId)
        {
            // Only one enumerator may exist per channel; registering a channel a second time
            // throws.
            if (buffers.ContainsKey(channelId))
            {
                // The check and the assignment below are separate steps, so two concurrent calls
                // for one id can both pass.
                throw new FrameIdException(channelId);
            }

            // the limited channel capacity adds the back pressure, so 
            // the memory usage will not be occupied unnecessarily
            DataflowBlockOptions dataflowOptions = new DataflowBlockOptions
            {
                BoundedCapacity = 2048
            };
            BufferBlock<Gardalor.RealTimeFrameProviding.RawFrameWrapper> buffer =
                new BufferBlock<RawFrameWrapper>(dataflowOptions);


            // A stored frame is dropped until this entry exists.
            buffers[channelId] = buffer;


            FrameReader o = new FrameReader(buffer);

            return o;
        }


        public Task StoreFrame(Guid channelId, RawFrameWrapper frame)
        {
            if (!buffers.ContainsKey(channelId))
            {
                throw new TrackingIdException(channelId);
            }

            
            // SendAsync waits while 2048 frames are queued, so no frame is dropped.
            return DataflowBlock.SendAsync(buffers[channelId], frame);
        }


        public async Task<bool> RemoveBufferAsync(Guid channelId)
        {
            bool result;

            // Returns false when the channel was never registered or was already removed.
            if (result = buffers.Remove(channelId, out BufferBlock<RawFrameWrapper> removedBuffer))
            {
                // flush the buffer with the stub frames assumed
                // placed at the caller's side to the queue
                //
                removedBuffer.TryReceiveAll(out var _);

                var t = new AlternateRawFrame();
                // The queue is emptied first, so the stub frame is the next item the reader
                // receives.
                await DataflowBlock.SendAsync(removedBuffer, t);
            }

            return result;
        }


        #endregion

        #region Non-public members

        private readonly ConcurrentDictionary<Guid, BufferBlock<RawFrameWrapper>> buffers =
            new ConcurrentDictionary<Guid, BufferBlock<RawFrameWrapper>>();

        #endregion
    }
}
