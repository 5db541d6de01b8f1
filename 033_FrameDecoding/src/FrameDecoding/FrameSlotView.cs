/*
 * Reference-counted view of a frame slot. Each instance, including every copy and slice, adds one
 * reference to the shared SessionReference when constructed and removes it on its first Dispose.
 */
using Gardalor;
using System;

namespace FrameDecoding
{
    class FrameSlotView : IReferencedFrame, IReferencedData, IDisposable
    {
        readonly FrameSlotLayout _slot;
        readonly SessionReference _refCounter;
        private bool _disposed;

        public FrameSlotView(FrameSlotLayout slot, SessionReference refCounter)
        {
            _slot = slot;
            _refCounter = refCounter;
            _refCounter.AddReference();
        }

        public void Dispose()
        {
            lock (this)
            {
                // Repeated Dispose calls return here, so each view releases its reference at most
                // once.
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
            // A copy takes its own reference, so the caller disposes it separately from this view.
            return new FrameSlotView(_slot, _refCounter);
        }

        public NativeBufferView GetFrameData()
        {
            return _slot.GetData();
        }

        public IReferencedFrame Slice(int offset)
        {
            return new FrameSlotView(_slot.Slice(offset), _refCounter);
        }
    }
}
