/*
 * Rectangle extractor: CreateTarget hands RectExtractorOptions to the native factory and returns
 * the handle it writes. ConvertResult reads the process result as a RectExtractorResult and wraps
 * a copy in SafeRectExtractorResult.
 */
namespace Analysis.Bricks
{
    public sealed class CVRectExtractor : Processor<RectExtractorOptions, RectExtractorData, RectExtractorResult>
    {
        protected override unsafe System.IntPtr CreateTarget(Options* opt)
        {
            System.IntPtr rectex;
            ImportDeclarations.CreateCVRectExtractor(out rectex, (RectExtractorOptions*)opt);
            return rectex;
        }

        protected override unsafe SafeData<RectExtractorResult> ConvertResult(ProcessResult* resptr)
        {
            RectExtractorResult* res = (RectExtractorResult*)resptr;
            return new SafeRectExtractorResult(*res);
        }
    }
}
