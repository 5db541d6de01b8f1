/*
 * Rotation counterpart of CVAffineTransformProcessor. It uses the same TransformOptions and
 * TransformResult but takes RotationTransformData as input and has its own native factory, and
 * callers read both transforms through SafeTransformResult.
 */
using System;

namespace Analysis.Bricks
{
    using Base;

    public sealed class CVRotationTransformProcessor : Processor<TransformOptions, RotationTransformData, TransformResult>
    {
        protected override unsafe SafeData<TransformResult> ConvertResult(ProcessResult* resptr)
        {
            TransformResult* res = (TransformResult*)resptr;
            return new SafeTransformResult(*res);
        }

        protected override unsafe IntPtr CreateTarget(Options* opt)
        {
            IntPtr updatable;
            ImportDeclarations.CreateCVRotationTransformProcessor(out updatable, (TransformOptions*)opt);
            return updatable;
        }
    }
}
