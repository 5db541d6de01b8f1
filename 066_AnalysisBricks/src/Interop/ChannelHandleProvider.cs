/*
 * Supplies ChannelSourceBase with a native contour-intersection processor built from the
 * ScoreHolder settings at h; result wrapping is inherited.
 */
using System;

namespace Analysis.Bricks.Interop
{
    public class ChannelHandleProvider : ChannelSourceBase
    {
        protected override unsafe nint CreateHandle(IndexValue* h)
        {
            nint handle = default(nint);
            ProcessorFactoryNative.CreateCVContourIntersectionProcessor(ref handle, (ScoreHolder*)h);
            return handle;
        }
    }
}
