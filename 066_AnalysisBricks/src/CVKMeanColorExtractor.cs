/*
 * Color extractor created from KMeanOptions. It takes KMeanData and copies the native KMeanResult
 * into a SafeKMeanResult for callers.
 */
namespace Analysis.Bricks
{
    using Base;

    public sealed class CVKMeanColorExtractor : Processor<KMeanOptions, KMeanData, KMeanResult>
    {
        protected override unsafe System.IntPtr CreateTarget(Options* opt)
        {
            System.IntPtr updatable;
            ImportDeclarations.CreateCVKMeanColorExtractor(out updatable, (KMeanOptions*)opt);
            return updatable;
        }

        protected override unsafe SafeData<KMeanResult> ConvertResult(ProcessResult* resptr)
        {
            KMeanResult* res = (KMeanResult*)resptr;
            return new SafeKMeanResult(*res);
        }
    }
}
