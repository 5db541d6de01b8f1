using System;

namespace Analysis.Bricks.Interop
{
    /// <summary>
    /// Creates the native cosine-similarity processor from ScoredValue settings and wraps native
    /// results as ThresholdView over a copied ValuedHandle.
    /// </summary>
    public sealed class ScaleHandleProvider : ProcessorBase<ScoredValue, k9WQHPmqnyj3CeJgkNcN, ValuedHandle>
    {
        protected override unsafe nint CreateHandle(IndexValue* h)
        {
            nint handle = default(nint);
            // The factory fills the zero-initialized local by ref.
            ProcessorFactoryNative.CreateCVCosineSimilarity(ref handle, (ScoredValue*)h);
            return handle;
        }
        protected override unsafe NativeViewBase<ValuedHandle> WrapResult(HandleWrapper* h) =>
            new ThresholdView(*(ValuedHandle*)h);
    }
}
