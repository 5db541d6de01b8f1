/*
 * Float image updater that fixes the FloatImageUpdater option type to FloatImageSmoothOptions and
 * creates its native object through CreateCustomDepthMapSmootherBlock.
 */
using System;

namespace Analysis.Bricks
{
    public sealed class CustomFloatImageUpdaterBlock : FloatImageUpdater<FloatImageSmoothOptions>
    {
        protected override unsafe IntPtr CreateTarget(Options* opt)
        {
            IntPtr updatable;
            ImportDeclarations.CreateCustomDepthMapSmootherBlock(out updatable, (FloatImageSmoothOptions*)opt);
            return updatable;
        }
    }
}
