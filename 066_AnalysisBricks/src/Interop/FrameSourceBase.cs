/*
 * Base for IndexedRange-configured stages that wraps results as NoIAI9mxNVvwqOEAN1Wb over a copied
 * TagValue.
 */
namespace Analysis.Bricks.Interop
{
    public abstract class FrameSourceBase : AnalysisStageBase<IndexedRange, PixelModeBlock, TagValue>
    {
        protected override unsafe NativeViewBase<TagValue> BuildView(PixelCell* h) =>
            new NoIAI9mxNVvwqOEAN1Wb(*(TagValue*)h);
    }
}
