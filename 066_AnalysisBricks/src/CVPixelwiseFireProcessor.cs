/*
 * Per-pixel fire processor created with plain ProcessOptions and fed FireInputData from
 * SafeFireInputData. Its FireOutputData is copied into SafeFireOutputData, whose FireMask follows
 * a native mask pointer.
 */
using Analysis.Base;

namespace Analysis.Bricks
{
    public sealed class CVPixelwiseFireProcessor : Processor<ProcessOptions, FireInputData, FireOutputData>
    {
        protected override unsafe System.IntPtr CreateTarget(Options* opt)
        {
            System.IntPtr rectex;
            ImportDeclarations.CreateCVPixelwiseFireProcessor(out rectex, (ProcessOptions*)opt);
            return rectex;
        }

        protected override unsafe SafeData<FireOutputData> ConvertResult(ProcessResult* resptr)
        {
           FireOutputData* res = (FireOutputData*)resptr;
           return new SafeFireOutputData(*res); 
        }
    }
}
