/*
 * Pointer and length over native memory, tied to an AccessGuard. Construction adds a reference,
 * the first Dispose removes it, and copies share the guard, so the guard frees its lock when the
 * last reference is released.
 */
using Gardalor;
using BufferContracts;
using System;

namespace FrameDecoding
{
    partial class NativeBufferView : NativeBufferBase, IReferencedData, IDisposable
    {
        readonly IntPtr _pointer;
        readonly int _length;
        private readonly AccessGuard _refCounter;
        private bool _disposed;

        public IntPtr Pointer => _pointer;

        public int Length => _length;

        public NativeBufferView(IntPtr pointer, int length, AccessGuard refCounter)
        {
            _pointer = pointer;
            _length = length;
            _refCounter = refCounter;
            // Example: a view plus one copy add two references; disposing both removes those two
            // again.
            _refCounter.AddReference();
        }

        public void Dispose()
        {
            lock (this)
            {
                if (_disposed)
                {
                    return;
                }

                _disposed = true;
                _refCounter.ReleaseReference();
            }
        }

        public IReferencedData CreateReferencedCopy()
        {
            return new NativeBufferView(Pointer, Length, _refCounter);
        }
    }
}
