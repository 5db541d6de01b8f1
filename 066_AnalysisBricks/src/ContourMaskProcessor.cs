/*
 * Base for contour mask processors: the generic result pointer is cast to
 * ContourMaskProcessorResult, and a copy of it is wrapped in SafeContourMaskProcessorResult.
 */
using System.Drawing.Imaging;
using Analysis.Base;

namespace Analysis.Bricks
{
    public abstract class ContourMaskProcessor : Processor<ContourMaskProcessorOptions, ContourMaskProcessorData, ContourMaskProcessorResult>
    {
        protected override unsafe SafeData<ContourMaskProcessorResult> ConvertResult(ProcessResult* resptr)
        {
            ContourMaskProcessorResult* res = (ContourMaskProcessorResult*)resptr;
            return new SafeContourMaskProcessorResult(*res);
        }
    }
}
