/*
 * Laplacian variance processor, as its native factory is named, whose input adds a face ellipse
 * center and half-axes to the frame. Its output shares VoLOutputData and SafeVoLOutputData with
 * CVVoLProcessor.
 */
namespace Analysis.Bricks
{
    public sealed class CVFaceVoLProcessor : Processor<ProcessOptions, FaceVoLInputData, VoLOutputData>
    {
        protected override unsafe System.IntPtr CreateTarget(Options* opt)
        {
            System.IntPtr updatable;
            ImportDeclarations.CreateCVFaceLaplacianVarianceProcessor(out updatable, (ProcessOptions*)opt);
            return updatable;
        }

        protected override unsafe SafeData<VoLOutputData> ConvertResult(ProcessResult* resptr)
        {
            VoLOutputData* res = (VoLOutputData*)resptr;
            return new SafeVoLOutputData(*res);
        }
    }
}
