/*
 * Base for ClassifierOptions-configured processors that wraps native results as ClassifierResult
 * over a copied WeightedEntries.
 */
namespace Analysis.Bricks.Interop
{
    public abstract class ImageSourceBase : ProcessorBase<ClassifierOptions, ModedBlock, WeightedEntries>
    {
        protected override unsafe NativeViewBase<WeightedEntries> WrapResult(HandleWrapper* h) =>
            new ClassifierResult(*(WeightedEntries*)h);
    }
}
