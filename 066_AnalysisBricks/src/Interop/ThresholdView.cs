/*
 * Read-only view whose GetThreshold returns the Value field of the wrapped ValuedHandle.
 */
namespace Analysis.Bricks.Interop
{
    public class ThresholdView : NativeViewBase<ValuedHandle>
    {
        public double GetThreshold() => mfjmxIhPTUW.Value;
        internal ThresholdView(ValuedHandle value) : base(value)
        {
        }
    }
}
