/*
 * Creates the native pixelwise fire processor from ScoredValue settings and wraps native results
 * as CenterView over a copied RegionHandle.
 */
using System;

namespace Analysis.Bricks.Interop
{
    public sealed class SizeHandleProvider : ProcessorBase<ScoredValue, xDjynnmaJZsmvVFRBGMf, RegionHandle>
    {
        protected override unsafe nint CreateHandle(IndexValue* h)
        {
            nint handle = default(nint);
            // The factory fills the zero-initialized local by ref.
            ProcessorFactoryNative.CreateCVPixelwiseFireProcessor(ref handle, (ScoredValue*)h);
            return handle;
        }
        protected override unsafe NativeViewBase<RegionHandle> WrapResult(HandleWrapper* h) =>
            new CenterView(*(RegionHandle*)h);
    }
}
