/*
 * Supplies RegionSourceBase with a native ImageAbsSubtractor built from the co7vL5mkipHPfmu1wNdg
 * settings at h; result wrapping is inherited.
 */
using System;

namespace Analysis.Bricks.Interop
{
    public sealed class RegionHandleProvider : RegionSourceBase
    {
        protected override unsafe nint CreateHandle(IndexValue* h)
        {
            nint handle = default(nint);
            ProcessorFactoryNative.CreateCVImageAbsSubtractor(ref handle, (co7vL5mkipHPfmu1wNdg*)h);
            return handle;
        }
    }
}
