/*
 * Creates the native FastNlMeans denoising filter from wxLqEkm9WC5p1CUQjyZt settings and wraps
 * native results as DEmaIimfBFgXJStqN6k1 over a copied pbBXI7mGGOIVOGiweEYk.
 */
using System;

namespace Analysis.Bricks.Interop
{
    public sealed class RangeHandleProvider : ProcessorBase<wxLqEkm9WC5p1CUQjyZt, clqxX5mTbAUa4UgVIklL, pbBXI7mGGOIVOGiweEYk>
    {
        protected override unsafe nint CreateHandle(IndexValue* h)
        {
            nint handle = default(nint);
            // The factory fills the zero-initialized local by ref; the value is returned as-is.
            ProcessorFactoryNative.CreateCVFastNlMeansDenoisingFilter(ref handle, (wxLqEkm9WC5p1CUQjyZt*)h);
            return handle;
        }
        protected override unsafe NativeViewBase<pbBXI7mGGOIVOGiweEYk> WrapResult(HandleWrapper* h) =>
            new DEmaIimfBFgXJStqN6k1(*(pbBXI7mGGOIVOGiweEYk*)h);
    }
}
