/*
 * Creates the native depth-map smoother block from the KeyedCount settings at h; all other
 * behavior comes from StructResultMarshaler<KeyedCount>.
 */
using System;

namespace Analysis.Bricks.Interop
{
    public sealed class FrameHandleProvider : StructResultMarshaler<KeyedCount>
    {
        protected override unsafe nint CreateHandle(IndexValue* h)
        {
            nint handle = default(nint);
            ProcessorFactoryNative.CreateCustomDepthMapSmootherBlock(ref handle, (KeyedCount*)h);
            return handle;
        }
    }
}
