/*
 * Shared base for ScaledScore-configured processors that wraps native results as
 * ThDfNFmfhGuEErZ9yoh2, while derived classes supply CreateHandle.
 */
namespace Analysis.Bricks.Interop
{
    public abstract class ContourSourceBase : ProcessorBase<ScaledScore, BlockLayer, gAZLxMmGFR2M2K7yZoQ2>
    {
        protected override unsafe NativeViewBase<gAZLxMmGFR2M2K7yZoQ2> WrapResult(HandleWrapper* h) =>
            new ThDfNFmfhGuEErZ9yoh2(*(gAZLxMmGFR2M2K7yZoQ2*)h);
    }
}
