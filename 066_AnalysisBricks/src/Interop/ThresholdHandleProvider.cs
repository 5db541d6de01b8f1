/*
 * Creates the native face Laplacian-variance processor from ScoredValue settings and wraps native
 * results as ScaleView over a copied WeightedHandle.
 */
using System;

namespace Analysis.Bricks.Interop
{
    public sealed class ThresholdHandleProvider : ProcessorBase<ScoredValue, BlockDescriptor, WeightedHandle>
    {
        protected override unsafe nint CreateHandle(IndexValue* h)
        {
            nint handle = default(nint);
            // The factory fills the zero-initialized local by ref.
            ProcessorFactoryNative.CreateCVFaceLaplacianVarianceProcessor(ref handle, (ScoredValue*)h);
            return handle;
        }
        protected override unsafe NativeViewBase<WeightedHandle> WrapResult(HandleWrapper* h) =>
            new ScaleView(*(WeightedHandle*)h);
    }
}
