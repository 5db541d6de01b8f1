/*
 * Color comparison processor: the native comparator is created from ColorComparingOptions and
 * takes two images plus an object rectangle. Its result is copied into
 * SafeColorComparingOutputData, which exposes only ColorDistance.
 */
using Analysis.Base;

namespace Analysis.Bricks
{
    public sealed class CVColorCalculator : Processor<ColorComparingOptions, ColorComparingInputData, ColorComparingOutputData>
    {

        protected override unsafe System.IntPtr CreateTarget(Options* opt)
        {
            System.IntPtr updatable;
            ImportDeclarations.CreateCVColorComparator(out updatable, (ColorComparingOptions*)opt);
            return updatable;
        }

        protected override unsafe SafeData<ColorComparingOutputData> ConvertResult(ProcessResult* resptr)
        {
            ColorComparingOutputData* res = (ColorComparingOutputData*)resptr;
            return new SafeColorComparingOutputData(*res);
        }
    }
}
