/*
 * Concrete, non-sealed contour intersection processor that supplies the native factory, while
 * ContourIntersectionProcessor handles result conversion.
 */
using Analysis.Base;
using System;

namespace Analysis.Bricks
{
    public class CVContourIntersectionProcessor : ContourIntersectionProcessor
    {
        protected override unsafe IntPtr CreateTarget(Options* opt)
        {
            IntPtr updatable;
            ImportDeclarations.CreateCVContourIntersectionProcessor(out updatable, (ContourIntersectionProcessorOptions*)opt);
            return updatable;
        }
    }
}
