/*
 * GetBounds dereferences the wrapped SampleRef's aesmaB80xZ1 pointer, which must be valid, and
 * builds a PointList.
 */
namespace Analysis.Bricks.Interop
{
    public class BoundsView : NativeViewBase<SampleRef>
    {
        public unsafe PointList GetBounds() => new PointList(*mfjmxIhPTUW.aesmaB80xZ1);
        internal BoundsView(SampleRef value) : base(value)
        {
        }
    }
}
