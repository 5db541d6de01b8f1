/*
 * Optical flow line processor: OFLineOptions build the native object, OFLineData is processed, and
 * the OFLineResult is copied into a SafeOFLineResult. Unlike CVDenseOpticalFlowCalculator, it
 * derives directly from Processor.
 */
namespace Analysis.Bricks
{
    public sealed class CVOpticalFlowLineProcessor : Processor<OFLineOptions, OFLineData, OFLineResult>
    {
        protected override unsafe System.IntPtr CreateTarget(Options* opt)
        {
            System.IntPtr updatable;
            ImportDeclarations.CreateCVOpticalFlowLineProcessor(out updatable, (OFLineOptions*)opt);
            return updatable;
        }

        protected override unsafe SafeData<OFLineResult> ConvertResult(ProcessResult* resptr)
        {
            OFLineResult* res = (OFLineResult*)resptr;
            return new SafeOFLineResult(*res);
        }
    }
}
