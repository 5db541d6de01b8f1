/*
 * Concrete background model that creates its native counterpart from BackgroundOptions and
 * inherits result conversion from Background.
 */
using System.Drawing.Imaging;

namespace Analysis.Bricks
{
    using Base;

    public sealed class CVBackgroundModel : Background
    {
        protected override unsafe System.IntPtr CreateTarget(Options* opt)
        {
            System.IntPtr updatable;
            ImportDeclarations.CreateCVBackgroundModel(out updatable, (BackgroundOptions*)opt);
            return updatable;
        }
    }
}
