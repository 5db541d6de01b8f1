/*
 * Creates the native affine-transform processor from ScoredRegion settings and wraps native
 * results as ilRV1nmfjaUh5bRxkGVh over a copied BlockHandle.
 */
using System;

namespace Analysis.Bricks.Interop
{
    public sealed class FrameViewHandleProvider : ProcessorBase<ScoredRegion, sBHBijmQlvkQOGsSTkst, BlockHandle>
    {
        protected override unsafe NativeViewBase<BlockHandle> WrapResult(HandleWrapper* h) =>
            new ilRV1nmfjaUh5bRxkGVh(*(BlockHandle*)h);
        protected override unsafe nint CreateHandle(IndexValue* h)
        {
            // Local starts at zero; the factory fills it by ref.
            nint handle = default(nint);
            ProcessorFactoryNative.CreateCVAffineTransformProcessor(ref handle, (ScoredRegion*)h);
            return handle;
        }
    }
}
