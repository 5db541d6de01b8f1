/*
 * Binds an affine transform processor to its native factory. CreateTarget passes the options as
 * TransformOptions and returns the handle the factory writes, and ConvertResult copies the
 * TransformResult into a SafeTransformResult.
 */
using System;

namespace Analysis.Bricks
{
    using Base;

    public sealed class CVAffineTransformProcessor : Processor<TransformOptions, AffineTransformData, TransformResult>
    {
        protected override unsafe SafeData<TransformResult> ConvertResult(ProcessResult* resptr)
        {
            TransformResult* res = (TransformResult*)resptr;
            return new SafeTransformResult(*res);
        }

        protected override unsafe IntPtr CreateTarget(Options* opt)
        {
            IntPtr updatable;
            ImportDeclarations.CreateCVAffineTransformProcessor(out updatable, (TransformOptions*)opt);
            return updatable;
        }
    }
}
