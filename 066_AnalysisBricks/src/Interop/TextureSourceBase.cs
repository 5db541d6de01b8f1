/*
 * Base for BiasedScore-configured processors that wraps native results as KtCItEmfZMttj2lGlAQn
 * over a copied lLuKa0mGvY29kbbghapS; derived classes create handles.
 */
namespace Analysis.Bricks.Interop
{
    public abstract class TextureSourceBase : ProcessorBase<BiasedScore, YjEwexmTXJHsZclTlfqv, lLuKa0mGvY29kbbghapS>
    {
        protected override unsafe NativeViewBase<lLuKa0mGvY29kbbghapS> WrapResult(HandleWrapper* h) =>
            new KtCItEmfZMttj2lGlAQn(*(lLuKa0mGvY29kbbghapS*)h);
    }
}
