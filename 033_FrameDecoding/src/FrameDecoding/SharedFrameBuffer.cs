/*
 * Wraps a native pointer and length as a pointer buffer without owning the memory. Dispose does
 * nothing, and a referenced copy is just another wrapper over the same pointer and length, so the
 * memory must stay valid by other means.
 */
using System;
using Gardalor;

namespace FrameDecoding
{
    internal class SharedFrameBuffer : FrameGeometry.IPointerBuffer, IReferencedData, IDisposable
    {
        private readonly IntPtr handle;

        private readonly int length;

        [System.Runtime.CompilerServices.SpecialName]
        public IntPtr GetHandle()
        {
            return handle;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public int GetLength()
        {
            return length;
        }

        public SharedFrameBuffer(IntPtr handle, int length)
        {
            this.handle = handle;
            this.length = length;
        }

        public void Dispose()
        {
        }

        public IReferencedData CreateReferencedCopy()
        {
            return new SharedFrameBuffer(GetHandle(), GetLength());
        }
    }
}
