/*
 * Base for two-image operations: it casts the process result pointer to ImageOperationResult and
 * wraps a copy, so subclasses only supply the native factory.
 */
using System.Drawing.Imaging;

namespace Analysis.Bricks
{
    using Base;
    public abstract class BinaryProcessor
        : Processor<BinaryImageOperationOptions, BinaryImageOperationData, ImageOperationResult>
    {
        protected override unsafe SafeData<ImageOperationResult> ConvertResult(ProcessResult* resptr)
        {
            ImageOperationResult* res = (ImageOperationResult*)resptr;
            return new SafeImageOperationResult(*res);
        }
    }
}
