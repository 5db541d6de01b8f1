/*
 * Dense optical flow calculator; only the native factory is defined here, and result conversion
 * comes from OFC.
 */
namespace Analysis.Bricks
{
    public sealed class CVDenseOpticalFlowCalculator : OFC
    {
        protected override unsafe System.IntPtr CreateTarget(Options* opt)
        {
            System.IntPtr ofc;
            ImportDeclarations.CreateCVDenseOpticalFlowCalculator(out ofc, (OFCOptions*)opt);
            return ofc;
        }
    }
}
