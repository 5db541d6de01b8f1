/*
 * A disposable, reference-tracked frame whose data can be viewed as a native buffer or sliced into
 * another frame.
 */
using System;

namespace FrameDecoding
{
    internal interface IReferencedFrame : Gardalor.IReferencedData, System.IDisposable
    {
        NativeBufferView GetFrameData();

        IReferencedFrame Slice(int p0);
    }
}
