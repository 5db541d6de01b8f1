/*
 * Keeps one bounded dataflow buffer per enumerator id, so frames pushed for that id queue until
 * its enumerator reads them. CreateFramesEnumerator must run before PushFrame for an id, or the
 * push throws. TryRemoveEnumeratorAsync unregisters the id, drops queued frames and sends a stop
 * frame so the reader can finish.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading.Tasks;
using Gardalor.RealTimeFrameProviding;
using ArchiveEpisodesAgent.ArchiveEpisodes;
using ArchiveEpisodesAgent.WebSockets.Frames;
using ArchiveEpisodesAgent.WebSockets.Exceptions;
using System.Threading.Tasks.Dataflow;
namespace ArchiveEpisodesAgent.WebSockets
{
    internal class FramesEnumeratorsGenerator : IFramesEnumeratorsGenerator
    {
        /// <summary>
        /// Caps each buffer at 2048 frames; when it is full, the task from PushFrame waits until
        /// the reader frees room.
        /// </summary>
        private const int MaxBufferCapacity = 2048;
        private readonly ConcurrentDictionary<Guid, BufferBlock<RawFrameWrapper>>
            _enumeratorIdToBufferBlockMap
                = new ConcurrentDictionary<Guid, BufferBlock<RawFrameWrapper>>();

        public IFramesEnumerator CreateFramesEnumerator(Guid enumeratorId)
        {
            // A duplicate id throws instead of replacing a buffer that an existing enumerator
            // still reads from.
            if (_enumeratorIdToBufferBlockMap.ContainsKey(enumeratorId))
                throw new FramesEnumeratorAlreadyExistsException(enumeratorId);
            var dataflowBlockOptions = new DataflowBlockOptions
            {
                BoundedCapacity = MaxBufferCapacity
            };
            var bufferBlock = new BufferBlock<RawFrameWrapper>(dataflowBlockOptions);
            _enumeratorIdToBufferBlockMap[enumeratorId] = bufferBlock;
            var bufferBlockEnumerator = new BufferBlockEnumerator(bufferBlock);
            return bufferBlockEnumerator;
        }

        public Task PushFrame(Guid enumeratorId, RawFrameWrapper rawFrameWrapper)
        {
            if (!_enumeratorIdToBufferBlockMap.ContainsKey(enumeratorId))
                throw new FramesEnumeratorNotFoundException(enumeratorId);
            var bufferBlock = _enumeratorIdToBufferBlockMap[enumeratorId];
            return bufferBlock.SendAsync(rawFrameWrapper);
        }

        public async Task<bool> TryRemoveEnumeratorAsync(Guid enumeratorId)
        {
            var isBufferBlockRemoved =
                _enumeratorIdToBufferBlockMap.Remove(enumeratorId, out var bufferBlock);
            if (isBufferBlockRemoved)
            {
                // Clearing first makes the stop frame the next item the reader gets, and leaves
                // room so the send does not wait on a full buffer.
                bufferBlock.TryReceiveAll(out _);
                var stopEnumerationFrame = new StopEnumeratorFrame();
                await bufferBlock.SendAsync(stopEnumerationFrame);
            }

            // False means the id was unknown or already removed, and no stop frame was sent.
            return isBufferBlockRemoved;
        }
    }
}
