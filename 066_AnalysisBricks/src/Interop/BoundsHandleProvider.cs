/*
 * Creates the native contour calculator from its settings and wraps native results as BoundsView
 * over a copied SampleRef.
 */
using System;

namespace Analysis.Bricks.Interop
{
    public sealed class BoundsHandleProvider : ProcessorBase<ios5iKmak4PsnEvfyag7, b2Al6pmqZf1hmw7lA1R9, SampleRef>
    {
        protected override unsafe nint CreateHandle(IndexValue* h)
        {
            nint handle = default(nint);
            // Local starts at zero; the factory fills it by ref.
            ProcessorFactoryNative.CreateCVContourCalculator(ref handle, (ios5iKmak4PsnEvfyag7*)h);
            return handle;
        }
        protected override unsafe NativeViewBase<SampleRef> WrapResult(HandleWrapper* h) =>
            new BoundsView(*(SampleRef*)h);
    }
}
