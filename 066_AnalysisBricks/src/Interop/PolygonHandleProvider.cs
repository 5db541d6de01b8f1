/*
 * Creates the native k-means color extractor from j8HGpUm90taouyxV0NMe settings and wraps native
 * results as qVL0lRmfLfRR6RQ7DyD0 over a copied TripleSet.
 */
using System;

namespace Analysis.Bricks.Interop
{
    public sealed class PolygonHandleProvider : ProcessorBase<j8HGpUm90taouyxV0NMe, i9BKtUmQmO6ZXbHSEfDM, TripleSet>
    {
        protected override unsafe nint CreateHandle(IndexValue* h)
        {
            nint handle = default(nint);
            // The factory fills the zero-initialized local by ref.
            ProcessorFactoryNative.CreateCVKMeanColorExtractor(ref handle, (j8HGpUm90taouyxV0NMe*)h);
            return handle;
        }
        protected override unsafe NativeViewBase<TripleSet> WrapResult(HandleWrapper* h) =>
            new qVL0lRmfLfRR6RQ7DyD0(*(TripleSet*)h);
    }
}
