/*
 * Pins a managed object so its address stays fixed for native code until Dispose releases the pin.
 */
using System;
using System.Runtime.InteropServices;

namespace Analysis.Bricks.Interop
{
    /// <summary>
    /// Keeps a managed buffer pinned and exposes its address to native code.
    /// </summary>
    internal class PinnedBuffer : IDisposable
    {
        internal PinnedBuffer(object buffer)
        {
            // The pin stops the garbage collector from moving the buffer, so the stored address
            // stays valid.
            _handle = GCHandle.Alloc(buffer, GCHandleType.Pinned);
            SetAddress(_handle.AddrOfPinnedObject());
        }

        internal IntPtr GetAddress()
        {
            return _pointer;
        }

        private void SetAddress(IntPtr pointer)
        {
            _pointer = pointer;
        }

        public void Dispose()
        {
            // A zero address marks the buffer as already released. A second Dispose therefore
            // returns without freeing the handle again.
            if (GetAddress() == IntPtr.Zero)
                return;
            _handle.Free();
            SetAddress(IntPtr.Zero);
        }

        private readonly GCHandle _handle;

        private IntPtr _pointer;
    }
}
