/*
 * Base for contour intersection processors. It fixes the options, data and result types, and
 * converts each native result by casting the pointer and copying the struct into
 * SafeContourIntersectionProcessorResult.
 */
namespace Analysis.Bricks
{
    using Base;

    public abstract class ContourIntersectionProcessor
        : Processor<ContourIntersectionProcessorOptions, ContourIntersectionProcessorData, ContourIntersectionProcessorResult>
    {
        protected override unsafe SafeData<ContourIntersectionProcessorResult> ConvertResult(ProcessResult* resptr)
        {
            ContourIntersectionProcessorResult* res = (ContourIntersectionProcessorResult*)resptr;
            return new SafeContourIntersectionProcessorResult(*res);
        }
    }
}
