/*
 * Describes one frame inside a shared-memory slot: the pool guarding the memory, a data pointer
 * and length, and a second pointer. The writer passes the slot start as that second pointer and a
 * data pointer 4 bytes past it.
 */
using System;

namespace FrameDecoding
{
    partial class FrameSlotLayout
    {
        readonly IFrameBufferPool _mainSm;
        readonly IntPtr _pointer;
        readonly int _length;
        readonly IntPtr _pointerParameters;

        readonly int _timeoutMS = (int)TimeSpan.FromSeconds(30).TotalMilliseconds;

        public FrameSlotLayout(
            IFrameBufferPool mainSm,
            IntPtr pointer,
            int length,
            IntPtr pointerParameters)
        {
            _mainSm = mainSm;
            _pointer = pointer;
            _length = length;
            _pointerParameters = pointerParameters;
        }
    }
}
