/*
 * Read-only view whose GetScale returns the float Weight of the wrapped WeightedHandle.
 */
namespace Analysis.Bricks.Interop
{
    public class ScaleView : NativeViewBase<WeightedHandle>
    {
        public float GetScale() => mfjmxIhPTUW.Weight;
        internal ScaleView(WeightedHandle value) : base(value)
        {
        }
    }
}
