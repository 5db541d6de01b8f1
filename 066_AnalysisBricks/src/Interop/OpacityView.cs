/*
 * Read-only view whose GetOpacity returns the YjDmaHKov6q field of the wrapped
 * ColorComparatorResult.
 */
namespace Analysis.Bricks.Interop
{
    public class OpacityView : NativeViewBase<ColorComparatorResult>
    {
        public double GetOpacity() => mfjmxIhPTUW.YjDmaHKov6q;
        internal OpacityView(ColorComparatorResult value) : base(value)
        {
        }
    }
}
