/*
 * Supplies ContourSourceBase with a native contour-mask processor created from the ScaledScore
 * settings at h; result wrapping is inherited.
 */
using System;

namespace Analysis.Bricks.Interop
{
    public sealed class ContourSourceHandleProvider : ContourSourceBase
    {
        protected override unsafe nint CreateHandle(IndexValue* h)
        {
            nint handle = default(nint);
            ProcessorFactoryNative.CreateCVContourMaskProcessor(ref handle, (ScaledScore*)h);
            return handle;
        }
    }
}
