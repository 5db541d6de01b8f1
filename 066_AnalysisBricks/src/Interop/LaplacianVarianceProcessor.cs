/*
 * Binds the generic processor pipeline to the native Laplacian variance creator, with ScoredValue
 * options and WeightedHandle results.
 */
using System;

namespace Analysis.Bricks.Interop
{
    #region WrapperClasses

    #region ContourProcessors

    /// <summary>
    /// Laplacian variance processor.
    /// Created from <see cref="ScoredValue"/> options, returns a <see cref="WeightedHandle"/> result.
    /// </summary>
    public sealed class LaplacianVarianceProcessor : ProcessorBase<ScoredValue, VarianceInput, WeightedHandle>
    {
        protected override unsafe nint CreateHandle(IndexValue* options)
        {
            nint result;
            // The handle starts at zero. The native creator reports its result only by writing
            // through the ref argument.
            result = IntPtr.Zero;
            ProcessorFactoryNative.CreateCVLaplacianVarianceProcessor(ref result, (ScoredValue*)options);
            return result;
        }

        protected override unsafe NativeViewBase<WeightedHandle> WrapResult(HandleWrapper* core)
        {
            // Reinterprets the output slot as WeightedHandle, and its value is wrapped in a
            // ScaleView.
            var core2 = (WeightedHandle*)core;
            return new ScaleView(*core2);
        }
    }

    #endregion

    #endregion
}
