/*
 * Processor fed two float images as an EmbeddingData built by SafeEmbeddingData. It is created
 * with plain ProcessOptions, and its CosineOutputData is copied into SafeCosineOutputData so the
 * Cosine value can be read.
 */
using System;

namespace Analysis.Bricks
{
    using Base;

    public sealed class CVCosineSimilarity : Processor<ProcessOptions, EmbeddingData, CosineOutputData>
    {
        protected override unsafe IntPtr CreateTarget(Options* opt)
        {
            IntPtr updatable;
            ImportDeclarations.CreateCVCosineSimilarity(out updatable, (ProcessOptions*)opt);
            return updatable;
        }

        protected override unsafe SafeData<CosineOutputData> ConvertResult(ProcessResult* resptr)
        {
            CosineOutputData* res = (CosineOutputData*)resptr;
            return new SafeCosineOutputData(*res);
        }
    }
}
