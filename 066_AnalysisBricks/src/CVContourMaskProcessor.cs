/*
 * Sealed contour mask processor that only creates its native counterpart; result conversion is
 * inherited from ContourMaskProcessor.
 */
using System;

namespace Analysis.Bricks
{
    public sealed class CVContourMaskProcessor : ContourMaskProcessor
    {
        protected override unsafe IntPtr CreateTarget(Options* opt)
        {
            IntPtr updatable;
            ImportDeclarations.CreateCVContourMaskProcessor(out updatable, (ContourMaskProcessorOptions*)opt);
            return updatable;
        }
    }
}
