/*
 * Supplies TextureSourceBase with a native contour clusterer created from the BiasedScore settings
 * at h; result wrapping is inherited.
 */
using System;

namespace Analysis.Bricks.Interop
{
    public sealed class TextureSourceHandleProvider : TextureSourceBase
    {
        protected override unsafe nint CreateHandle(IndexValue* h)
        {
            nint handle = default(nint);
            ProcessorFactoryNative.CreateCVClustererContours(ref handle, (BiasedScore*)h);
            return handle;
        }
    }
}
