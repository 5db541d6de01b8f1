/*
 * Lays out a named shared-memory region as per-cell markers, the cells themselves and one extra
 * byte, alongside a status byte that CheckStatus requires to be zero. Only the creating side
 * writes: it marks every cell unavailable and sets status to zero under the lock provider's guard.
 * On Dispose it sets status to one, so any other user of the region then fails CheckStatus.
 */
using System;
using System.IO.MemoryMappedFiles;
using Gardalor.Decoders.DecodingServer.Common.SharedMemory;
using Gardalor.DecodingProviding;
using Gardalor.Util;

namespace FrameDecoding
{
    internal partial class SharedMemoryBuffer : IDisposable
    {
        private readonly SharedMemoryFileHandle fileHandle;

        /// <summary>
        /// A marker byte of 1 flags a cell unavailable, while AvailableMarker is a single zero
        /// byte.
        /// </summary>
        public static readonly byte[] UnavailableMarker = new byte[1] { 1 };

        private readonly int cellSize;

        private readonly int dataSize;

        private readonly int markersSize;

        private readonly int markerSize;

        public static readonly byte[] AvailableMarker = new byte[1];

        private readonly SharedMemoryFileMode mode;

        private readonly IFrameBufferPool lockProvider;

        private readonly int cellCount;

        [System.Runtime.CompilerServices.SpecialName]
        public int GetCellCount()
        {
            return cellCount;
        }

        public void CheckStatus()
        {
            byte status = MarshalUtil.ReadByte(GetStatusPointer());
            if (status != 0)
            {
                throw new SharedMemoryAccessException($"Can not read/write shared memory because its status is {status}");
            }
        }

        public SharedMemoryBuffer(IFrameBufferPool lockProvider, string name, int bufferSize, int cellCount, SharedMemoryFileMode mode)
        {
            this.cellCount = cellCount;
            // Each cell reserves four bytes beyond bufferSize and each marker five bytes. Example:
            // bufferSize 8192 and cellCount 1 give cellSize 8196, dataSize 8196, markersSize 5 and
            // an 8202-byte mapping.
            cellSize = bufferSize + 4;
            markerSize = 5;
            dataSize = cellSize * cellCount;
            markersSize = markerSize * cellCount;
            this.mode = mode;
            this.lockProvider = lockProvider;
            fileHandle = new SharedMemoryFileHandle(name, mode, markersSize + dataSize + 1, traceFinalization: true);
            if (mode == SharedMemoryFileMode.Create)
            {
                // Status becomes zero only after every marker is written, inside the same guard.
                using (lockProvider.Rent(30000))
                {
                    for (int i = 0; i < GetCellCount(); i++)
                    {
                        MarshalUtil.WriteBytes(UnavailableMarker, GetCellMarkerPointer(i));
                    }
                    MarshalUtil.WriteBytes(new byte[1], GetStatusPointer());
                }
            }
        }

        public void Dispose()
        {
            // Only the creator flags status 1, and it does so before the mapping is released.
            if (mode == SharedMemoryFileMode.Create)
            {
                using (lockProvider.Rent(30000))
                {
                    MarshalUtil.WriteBytes(new byte[1] { 1 }, GetStatusPointer());
                }
            }
            fileHandle.Dispose();
        }

        private void ValidateCellIndex(int index)
        {
            // Valid indexes run from 0 to cellCount - 1; any other index is logged and then
            // thrown.
            if (index < 0 || index >= GetCellCount())
            {
                string text = $"Access to buffer cell on invalid index {index}. Value must be in [0; {GetCellCount()}]";
                SupportServices.ErrorLog.WriteMessage(text);
                throw new SharedMemoryAccessException(text);
            }
        }
    }
}
