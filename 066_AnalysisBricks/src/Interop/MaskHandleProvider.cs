/*
 * Supplies ImageSourceBase with a native HogSvm human classifier created from the
 * ClassifierOptions at h; result wrapping is inherited.
 */
using System;

namespace Analysis.Bricks.Interop
{
    public sealed class MaskHandleProvider : ImageSourceBase
    {
        protected override unsafe nint CreateHandle(IndexValue* h)
        {
            nint handle = default(nint);
            ProcessorFactoryNative.CreateCVHogSvmHumanClassifier(ref handle, (ClassifierOptions*)h);
            return handle;
        }
    }
}
