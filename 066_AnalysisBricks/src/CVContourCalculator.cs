/*
 * Contour processor whose input is a mask plus a relative rectangle. The native ContourResult is
 * copied into SafeContourResult, and its contour pointer is read through
 * SafeContourResult.Contour.
 */
using System;
using Analysis.Base;

namespace Analysis.Bricks
{
    public sealed class CVContourCalculator : Processor<ContourCalcingOptions, ContourCalcingInputData, ContourResult>
    {
        protected override unsafe IntPtr CreateTarget(Options* opt)
        {
            IntPtr updatable;
            ImportDeclarations.CreateCVContourCalculator(out updatable, (ContourCalcingOptions*)opt);
            return updatable;
        }

        protected override unsafe SafeData<ContourResult> ConvertResult(ProcessResult* resptr)
        {
            ContourResult* res = (ContourResult*)resptr;
            return new SafeContourResult(*res);
        }
    }
}
