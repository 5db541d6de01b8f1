/*
 * Supplies FrameSourceBase with a native background model built from the IndexedRange settings at
 * h; view building is inherited.
 */
using System;

namespace Analysis.Bricks.Interop
{
    public sealed class FrameSourceHandleProvider : FrameSourceBase
    {
        protected override unsafe nint CreateHandle(IndexValue* h)
        {
            nint handle = default(nint);
            ProcessorFactoryNative.CreateCVBackgroundModel(ref handle, (IndexedRange*)h);
            return handle;
        }
    }
}
