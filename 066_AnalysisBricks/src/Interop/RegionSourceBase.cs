/*
 * Base for co7vL5mkipHPfmu1wNdg-configured processors that wraps native results as
 * S8cbD3mxS16tC00ckChF over a copied f6M9Ism946dvpsoE5Xcn.
 */
namespace Analysis.Bricks.Interop
{
    public abstract class RegionSourceBase : ProcessorBase<co7vL5mkipHPfmu1wNdg, YJDPA4mToMP8X0XVRapt, f6M9Ism946dvpsoE5Xcn>
    {
        protected override unsafe NativeViewBase<f6M9Ism946dvpsoE5Xcn> WrapResult(HandleWrapper* h) =>
            new S8cbD3mxS16tC00ckChF(*(f6M9Ism946dvpsoE5Xcn*)h);
    }
}
