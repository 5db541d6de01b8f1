/*
 * Read-only view whose GetAngle returns the Duration of its wrapped TimedHandle.
 */
namespace Analysis.Bricks.Interop
{
    public class AngleView : NativeViewBase<TimedHandle>
    {
        public double GetAngle() => mfjmxIhPTUW.Duration;
        internal AngleView(TimedHandle value) : base(value)
        {
        }
    }
}
