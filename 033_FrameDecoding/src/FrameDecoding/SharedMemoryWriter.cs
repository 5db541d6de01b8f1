/*
 * Writing side of the same slotted shared-memory buffer. Each slot carries a marker byte and a
 * 4-byte stamp: the unavailable marker means free for writing, WritingMarker means taken by this
 * writer, and the available marker means published for readers. FindWritebleSlot claims a free
 * slot. WriteBuffer then fills and publishes it at once, while AcquireFrame hands out a view whose
 * Reserve action publishes it later. _lock orders these steps within the process, and the rented
 * cross-process lock orders them against readers.
 */
using Gardalor.Decoders.DecodingServer.Common.SharedMemory;
using Gardalor.Util;
using System;
using System.Threading;

namespace FrameDecoding
{
    class SharedMemoryWriter : ISharedMemoryWriter, IDisposable
    {
        private readonly IFrameBufferPool _semaphore;
        private readonly SharedMemoryBuffer _sm;
        private volatile bool _disposed;
        private readonly object _lock = new object();
        /// <summary>
        /// Next stamp; starts at 1 and grows by one per written or acquired frame.
        /// </summary>
        private int _streamState = 1;

        /// <summary>Marks a slot taken by this writer and not yet published.</summary>
        private static readonly byte[] WritingMarker = new byte[1] { 2 };

        public SharedMemoryWriter(
            string prefix,
            int slotSize,
            int slotCount,
            SharedMemoryFileMode fileMode = SharedMemoryFileMode.Create)
        {
            _semaphore = new NamedEventSync(prefix + "_wh", fileMode);
            _sm = new SharedMemoryBuffer(_semaphore, prefix, slotSize, slotCount, fileMode);
        }

        public void WriteBuffer(byte[] buffer, int offset, int count, int timeoutMS, CancellationToken ct)
        {
            ThrowIfDisposed();

            var i = FindWritebleSlot(timeoutMS, ct);
            lock (_lock)
            {
                // Checked again under _lock because Dispose may have run while a slot was being
                // searched for.
                ThrowIfDisposed();

                using (_semaphore.Rent(timeoutMS))
                {
                    // The marker is written last, after data and stamp, so the slot is complete
                    // when it becomes available.
                    MarshalUtil.WriteBytesWithSizeHeader(buffer, offset, _sm.GetSlotPointer(i), count);
                    MarshalUtil.WriteInt32(_streamState, _sm.GetSlotStateTimeStampPointer(i));
                    MarshalUtil.WriteBytes(SharedMemoryBuffer.AvailableMarker, _sm.GetSlotStateMarkerPointer(i));
                }
            }

            // Example: on a fresh writer, three WriteBuffer calls stamp their slots 1, 2 and 3.
            _streamState += 1;
        }

        /// <summary>
        /// Takes a free slot for a frame of the given size; the frame is published to readers with
        /// the next stamp when its last view is disposed.
        /// </summary>
        public IReferencedFrame AcquireFrame(int size, int timeoutMS, CancellationToken ct)
        {
            ThrowIfDisposed();
            // Frames larger than a slot's data area are refused before any slot is claimed.
            if (size > _sm.GetSlotDataSize())
            {
                throw new ArgumentOutOfRangeException("size");
            }

            var i = FindWritebleSlot(timeoutMS, ct);
            int sequence;
            lock (_lock)
            {
                using (_semaphore.Rent(timeoutMS))
                {
                    // Only the size header is written now; the data goes through the returned
                    // view, at the slot start plus 4.
                    MarshalUtil.WriteInt32(size, _sm.GetSlotPointer(i));
                }
                // The stamp is fixed here, not at publish time: if A takes 3 and B takes 4, a
                // reader scanning after both are published picks A first.
                sequence = _streamState;
                _streamState += 1;
            }

            var layout = new FrameSlotLayout(_semaphore, _sm.GetSlotPointer(i) + 4, size, _sm.GetSlotPointer(i));
            return new FrameSlotView(layout, new SessionReference(Reserve(timeoutMS, sequence, i)));
        }

        private Action Reserve(int timeoutMS, int sequence, int slotNo)
        {
            return () =>
            {
                lock (_lock)
                {
                    try
                    {
                        ThrowIfDisposed();
                    }
                    catch (ObjectDisposedException)
                    {
                        // After Dispose the action returns without publishing, so the slot keeps
                        // WritingMarker.
                        return;
                    }

                    using (_semaphore.Rent(timeoutMS))
                    {
                        var sequenceBytes = new byte[4];
                        // Stamp bytes come in the machine's byte order, as BitConverter gives
                        // them, and the available marker follows.
                        Buffer.BlockCopy(BitConverter.GetBytes(sequence), 0, sequenceBytes, 0, 4);

                        MarshalUtil
                            .WriteBytes(sequenceBytes, _sm.GetSlotStateTimeStampPointer(slotNo));

                        MarshalUtil
                            .WriteBytes(SharedMemoryBuffer.AvailableMarker,
                                _sm.GetSlotStateMarkerPointer(slotNo));
                    }
                }
            };
        }

        private int FindWritebleSlot(int timeout, CancellationToken ct)
        {
            var start = DateTime.UtcNow;
            while (true)
            {
                ct.ThrowIfCancellationRequested();
                var ts = DateTime.UtcNow - start;
                if (ts.TotalMilliseconds > timeout)
                {
                    throw new TimeoutException("SharedMemoryWriter->Write");
                }

                // ReSharper disable once SuggestVarOrType_SimpleTypes
                int index;
                lock (_lock)
                {
                    using (_semaphore.Rent(timeout))
                    {
                        _sm.CheckStatus();
                        index = FindFreeSlotWithNewState();
                        if (index != -1)
                        {
                            // Marking inside the same lock as the scan keeps another call from
                            // claiming the same slot.
                            MarshalUtil.WriteBytes(WritingMarker, _sm.GetSlotStateMarkerPointer(index));
                        }
                    }
                }

                if (index != -1)
                {
                    return index;
                }

                Thread.Sleep(8);
            }
        }

        private int FindFreeSlotWithNewState()
        {
            var slotIndex = -1;
            for (int i = 0; i < _sm.GetCellCount(); i++)
            {
                // Takes the first free slot in index order, or gives -1 when every slot is in use.
                if (MarshalUtil.ReadByte(_sm.GetSlotStateMarkerPointer(i)) == SharedMemoryBuffer.UnavailableMarker[0])
                {
                    slotIndex = i;
                    break;
                }
            }

            return slotIndex;
        }

        private void ThrowIfDisposed()
        {
            if (_disposed)
            {
                throw new ObjectDisposedException(nameof(SharedMemoryWriter));
            }
        }

        public void Dispose()
        {
            // Taken under _lock, so teardown waits for any write or publish holding it.
            lock (_lock)
            {
                _disposed = true;
                _sm.Dispose();
                _semaphore.Dispose();
            }
        }
    }
}
