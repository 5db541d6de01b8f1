/*
 * Laplacian variance processor, as its native factory is named. Its input is a VoLInputData from
 * SafeVoLInputData, and the copied VoLOutputData is read through SafeVoLOutputData.Variance, the
 * same output type CVFaceVoLProcessor uses.
 */
using Analysis.Base;
using System;

namespace Analysis.Bricks
{
    public sealed class CVVoLProcessor : Processor<ProcessOptions, VoLInputData, VoLOutputData>
    {
        protected override unsafe System.IntPtr CreateTarget(Options* opt)
        {
            System.IntPtr updatable;
            ImportDeclarations.CreateCVLaplacianVarianceProcessor(out updatable, (ProcessOptions*)opt);
            return updatable;
        }

        protected override unsafe SafeData<VoLOutputData> ConvertResult(ProcessResult* resptr)
        {
            VoLOutputData* res = (VoLOutputData*)resptr;
            return new SafeVoLOutputData(*res);
        }
    }
}
