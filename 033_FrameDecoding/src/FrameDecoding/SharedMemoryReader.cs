/*
 * Reading side of a slotted shared-memory frame buffer. Scans and the Reserve action run while
 * holding the cross-process lock named from the prefix plus "_wh", rented for the given timeout.
 * ReadFrame polls until a published slot appears, while TryGetFrame makes a single attempt. Slots
 * listed in _reservedSlots are skipped by the scan. Each Reserve action marks its slot free for
 * writers again, drops it from the list and lets a pending Dispose finish, since the memory and
 * lock are closed only once no slot is reserved.
 */
using Gardalor.Decoders.DecodingServer.Common.SharedMemory;
using Gardalor.DecodingProviding;
using Gardalor.Util;
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;

namespace FrameDecoding
{
    partial class SharedMemoryReader : ISharedMemoryReader, IDisposable
    {
        readonly IFrameBufferPool _semaphore;
        readonly SharedMemoryBuffer _sm;

        /// <summary>
        /// Slot numbers this reader holds; only the keys are read here.
        /// </summary>
        readonly ConcurrentDictionary<int, int> _reservedSlots;

        private bool _disposed;
        private readonly object _lock = new object();

        public SharedMemoryReader(
            string prefix,
            int slotSize,
            int slotCount,
            SharedMemoryFileMode fileMode = SharedMemoryFileMode.Create)
        {
            _semaphore = new NamedEventSync(prefix + "_wh", fileMode);
            _sm = new SharedMemoryBuffer(_semaphore, prefix, slotSize, slotCount, fileMode);
            _reservedSlots = new ConcurrentDictionary<int, int>();
        }

        public IReferencedFrame ReadFrame(int timeoutMS, CancellationToken ct)
        {
            var slotNo = WaitForSlot(timeoutMS, ct);
            return ReadSlot(timeoutMS, slotNo);
        }

        public bool TryGetFrame(out IReferencedFrame slot)
        {
            slot = null;
            try
            {
                // One attempt with a 5000 ms lock wait; a timeout, from the lock or the read,
                // yields false instead of throwing.
                if (TryFindSlot(5000, out var slotNo))
                {
                    slot = ReadSlot(5000, slotNo);
                    return true;
                }
            }
            catch (TimeoutException)
            {
            }

            return false;
        }

        private Action Reserve(int timeoutMS, int slotNo)
        {
            return () =>
            {
                try
                {
                    // Writes the marker that the writer's free-slot scan looks for, handing the
                    // slot back.
                    using (_semaphore.Rent(timeoutMS))
                    {
                        _sm.CheckStatus();
                        MarshalUtil.WriteBytes(SharedMemoryBuffer.UnavailableMarker,
                            _sm.GetSlotStateMarkerPointer(slotNo));
                    }
                }
                catch (SharedMemoryAccessException)
                {
                }
                catch (TimeoutException)
                {
                }
                catch (Exception ex)
                {
                    throw ex;
                }
                finally
                {
                    // Runs on every outcome, so the slot leaves the list and a disposed reader can
                    // still close.
                    _reservedSlots.TryRemove(slotNo, out var ss);
                    TryDispose();
                }
            };
        }

        private int WaitForSlot(int timeoutMS, CancellationToken ct)
        {
            var start = DateTime.UtcNow;
            while (true)
            {
                ct.ThrowIfCancellationRequested();
                var ts = DateTime.UtcNow - start;
                // Checked before each try. With 100 ms the loop makes about a dozen 8 ms pauses
                // before throwing, plus any time spent waiting for the lock.
                if (ts.TotalMilliseconds > timeoutMS)
                {
                    throw new TimeoutException("SharedMemoryWriter->Read");
                }

                if (TryFindSlot(timeoutMS, out var slotNo))
                {
                    return slotNo;
                }

                Thread.Sleep(8);
            }
        }

        private bool TryFindSlot(int timeout, out int slotNo)
        {
            using (_semaphore.Rent(timeout))
            {
                _sm.CheckStatus();
                slotNo = FindLastRequestedSlot();
            }

            return slotNo != -1;
        }

        private int FindLastRequestedSlot()
        {
            var last = -1;
            var lastStamp = -1;
            for (var slotNo = 0; slotNo < _sm.GetCellCount(); slotNo++)
            {
                // Slots this reader already holds are ignored even while still marked available.
                if (_reservedSlots.ContainsKey(slotNo))
                {
                    continue;
                }

                var stamp = MarshalUtil.ReadInt32(_sm.GetSlotStateTimeStampPointer(slotNo));

                if (MarshalUtil.ReadByte(_sm.GetSlotStateMarkerPointer(slotNo)) != SharedMemoryBuffer.AvailableMarker[0])
                {
                    continue;
                }

                // Keeps the smallest stamp, the earliest frame, since the writer numbers frames
                // upward; on equal stamps the lower slot number wins. Example: available stamps 7,
                // 5 and 9 in slots 0, 1 and 2 select slot 1.
                if (last == -1 || lastStamp > stamp)
                {
                    last = slotNo;
                    lastStamp = stamp;
                }
            }

            return last;
        }

        public void Dispose()
        {
            lock (_lock)
            {
                _disposed = true;
            }

            TryDispose();
        }

        private void TryDispose()
        {
            lock (_lock)
            {
                if (!_disposed)
                {
                    return;
                }
            }

            // With slots still reserved, closing waits for the last Reserve action, which calls
            // this method again.
            if (!_reservedSlots.Any())
            {
                _sm.Dispose();
                _semaphore.Dispose();
            }
        }
    }
}
