/*
 * Supplies ImageSourceBase with a native cascade classifier created from the ClassifierOptions at
 * h; result wrapping is inherited.
 */
using System;

namespace Analysis.Bricks.Interop
{
    public sealed class ImageSourceHandleProvider : ImageSourceBase
    {
        protected override unsafe nint CreateHandle(IndexValue* h)
        {
            nint handle = default(nint);
            ProcessorFactoryNative.CreateCVCascadeClassifier(ref handle, (ClassifierOptions*)h);
            return handle;
        }
    }
}
