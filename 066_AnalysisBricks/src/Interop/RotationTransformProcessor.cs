/*
 * Binds the generic processor pipeline to the native rotation transform creator, with ScoredRegion
 * options and BlockHandle results. Execute hands the native output slot to WrapResult.
 */
using System;

namespace Analysis.Bricks.Interop
{
    #region WrapperClasses

    #region ImageProcessors

    /// <summary>
    /// Rotation transform processor.
    /// Created from <see cref="ScoredRegion"/> options, returns a <see cref="BlockHandle"/> result.
    /// </summary>
    public sealed class RotationTransformProcessor
        : ProcessorBase<ScoredRegion, TransformInput, BlockHandle>
    {
        protected override unsafe NativeViewBase<BlockHandle> WrapResult(HandleWrapper* core)
        {
            // Reinterprets the output slot as a BlockHandle, whose value is copied into a
            // BlockHandleView.
            BlockHandle* core2 = (BlockHandle*)core;
            return new BlockHandleView(*core2);
        }

        protected override unsafe nint CreateHandle(IndexValue* options)
        {
            nint result;
            // Starts the handle at zero. The factory call reports the new handle only through this
            // ref variable.
            result = IntPtr.Zero;
            ProcessorFactoryNative.CreateCVRotationTransformProcessor(ref result, (ScoredRegion*)options);
            return result;
        }
    }

    #endregion

    #endregion
}
