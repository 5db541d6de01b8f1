namespace Analysis.Bricks.Interop
{
    public class MatrixSlotView : NativeViewBase<MatrixSlot>
    {
        internal MatrixSlotView(MatrixSlot slot) : base(slot)
        {
        }

        public unsafe NativeFloatMatrix Matrix
        {
            get { return new NativeFloatMatrix(*this.Native.Matrix); }
        }
    }
}
