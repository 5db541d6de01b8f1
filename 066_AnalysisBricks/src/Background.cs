/*
 * Abstract base for background models: it reads the native update result as a BackgroundResult and
 * returns a copy of it inside a SafeBackgroundResult.
 */
using System.Drawing.Imaging;

namespace Analysis.Bricks
{
    using Base;

    public abstract class Background : Updatable<BackgroundOptions, BackgroundData, BackgroundResult>
    {
        protected override unsafe SafeData<BackgroundResult> ConvertResult(UpdateResult* resptr)
        {
            BackgroundResult* res = (BackgroundResult*)resptr;
            return new SafeBackgroundResult(*res);
        }
    }
}
