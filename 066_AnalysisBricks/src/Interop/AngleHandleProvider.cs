/*
 * Builds the native contour-rate calculator from its settings and wraps native results as
 * AngleView over a copied TimedHandle.
 */
using System;

namespace Analysis.Bricks.Interop
{
    public sealed class AngleHandleProvider : ProcessorBase<yxmctIma5uRj9ZiF4NwS, jwWSLvmqUhFHBboMpoJa, TimedHandle>
    {
        protected override unsafe nint CreateHandle(IndexValue* h)
        {
            nint handle = default(nint);
            // The factory fills the zero-initialized local by ref.
            ProcessorFactoryNative.CreateCVContourRateCalculator(ref handle, (yxmctIma5uRj9ZiF4NwS*)h);
            return handle;
        }
        protected override unsafe NativeViewBase<TimedHandle> WrapResult(HandleWrapper* h) =>
            new AngleView(*(TimedHandle*)h);
    }
}
