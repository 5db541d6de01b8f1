/*
 * Wraps a named shared memory file sized maxDataSize plus eight bytes, opened on first need.
 * EnsureOpened reuses a handle that is already open. Otherwise it tries to open an existing file
 * and creates one when that attempt throws.
 */
using Gardalor.Decoders.DecodingServer.Common.SharedMemory;
using System;

namespace FrameDecoding
{
    partial class SharedMemoryStorage
    {
        private readonly string fileName;

        private readonly int maxDataSize;

        private SharedMemoryFileHandle file;

        public SharedMemoryStorage(string fileName, int maxDataSize)
        {
            this.fileName = fileName;
            this.maxDataSize = maxDataSize;
        }

        private void EnsureOpened()
        {
            try
            {
                if (this.file != null)
                {
                    return;
                }
                this.file = new SharedMemoryFileHandle(this.fileName, SharedMemoryFileMode.OpenExisting, this.maxDataSize + 8, false);
            }
            catch (Exception)
            {
                this.file = new SharedMemoryFileHandle(this.fileName, SharedMemoryFileMode.Create, this.maxDataSize + 8, false);
            }
        }
    }
}
