using System;
using System.Threading;
using Gardalor.Util;

namespace FrameDecoding
{
    /// <summary>
    /// Layout of a shared-memory buffer: first one 5-byte state per cell (a marker byte, then the
    /// writer's Int32 stamp), then the cells (an Int32 byte count, then the data), then one
    /// status byte.
    /// </summary>
    internal partial class SharedMemoryBuffer
    {
        public IntPtr GetStatusPointer()
        {
            return fileHandle.GetPointer() + markersSize + dataSize;
        }

        public IntPtr GetCellMarkerPointer(int index)
        {
            ValidateCellIndex(index);
            return fileHandle.GetPointer() + index * markerSize;
        }

        public IntPtr GetSlotStateMarkerPointer(int index)
        {
            return GetCellMarkerPointer(index);
        }

        public IntPtr GetSlotStateTimeStampPointer(int index)
        {
            return GetCellMarkerPointer(index) + 1;
        }

        /// <summary>Start of a cell: its Int32 byte count, followed by the data.</summary>
        public IntPtr GetSlotPointer(int index)
        {
            ValidateCellIndex(index);
            return fileHandle.GetPointer() + markersSize + index * cellSize;
        }

        public int GetSlotDataSize()
        {
            return cellSize - 4;
        }
    }

    /// <summary>
    /// The data of one slot; reading it holds the buffer's lock until the view is disposed.
    /// </summary>
    partial class FrameSlotLayout
    {
        public NativeBufferView GetData()
        {
            AccessGuard guard = _mainSm.Rent(_timeoutMS);
            return new NativeBufferView(_pointer, _length, guard);
        }

        public FrameSlotLayout Slice(int offset)
        {
            return new FrameSlotLayout(_mainSm, _pointer + offset, _length - offset, _pointerParameters);
        }
    }

    /// <summary>
    /// Reference count shared by the views of one slot: the last release runs the slot's release
    /// action once.
    /// </summary>
    class SessionReference
    {
        private readonly Action release;
        private int count;

        public SessionReference(Action release)
        {
            this.release = release;
        }

        public void AddReference()
        {
            Interlocked.Increment(ref count);
        }

        public void ReleaseReference()
        {
            if (Interlocked.Decrement(ref count) == 0)
            {
                release();
            }
        }
    }

    partial class SharedMemoryReader
    {
        /// <summary>
        /// Hands out a ready slot: it stays reserved for this reader until its last view is
        /// disposed, which marks it free for the writer.
        /// </summary>
        private IReferencedFrame ReadSlot(int timeoutMS, int slotNo)
        {
            _reservedSlots[slotNo] = slotNo;
            IntPtr slot = _sm.GetSlotPointer(slotNo);
            int length = MarshalUtil.ReadInt32(slot);
            var layout = new FrameSlotLayout(_semaphore, slot + 4, length, slot);
            return new FrameSlotView(layout, new SessionReference(Reserve(timeoutMS, slotNo)));
        }
    }
}
