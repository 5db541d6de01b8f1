/*
 * Denoising filter created through the native CreateCVFastNlMeansDenoisingFilter factory.
 * FilterOptions configure it, FilterData goes in, and the FilterResult is copied into a
 * SafeFilterResult.
 */
using Analysis.Base;

namespace Analysis.Bricks
{
    public sealed class CVFastNlMeansDenoisingFilter : Processor<FilterOptions, FilterData, FilterResult>
    {
        protected override unsafe System.IntPtr CreateTarget(Options* opt)
        {
            System.IntPtr rectex;
            ImportDeclarations.CreateCVFastNlMeansDenoisingFilter(out rectex, (FilterOptions*)opt);
            return rectex;
        }

        protected override unsafe SafeData<FilterResult> ConvertResult(ProcessResult* resptr)
        {
            FilterResult* res = (FilterResult*)resptr;
            return new SafeFilterResult(*res);
        }
    }
}
