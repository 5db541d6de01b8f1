/*
 * Creates the native rect extractor from yW2CH9mkwRSZkFxPeCCo settings and wraps native results as
 * vCVoOwmfxw8cBlVGnZN2 over a copied XWYMQVmGoZqFsqMvL0k1.
 */
using System;

namespace Analysis.Bricks.Interop
{
    public sealed class WeightHandleProvider : ProcessorBase<yW2CH9mkwRSZkFxPeCCo, ScaledBlock, XWYMQVmGoZqFsqMvL0k1>
    {
        protected override unsafe nint CreateHandle(IndexValue* h)
        {
            nint handle = default(nint);
            // The factory fills the zero-initialized local by ref; the value is returned as-is.
            ProcessorFactoryNative.CreateCVRectExtractor(ref handle, (yW2CH9mkwRSZkFxPeCCo*)h);
            return handle;
        }
        protected override unsafe NativeViewBase<XWYMQVmGoZqFsqMvL0k1> WrapResult(HandleWrapper* h) =>
            new vCVoOwmfxw8cBlVGnZN2(*(XWYMQVmGoZqFsqMvL0k1*)h);
    }
}
