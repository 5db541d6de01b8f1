namespace Analysis.Bricks.Interop
{
    public class FloatMatrixHolderView : NativeViewBase<FloatMatrixHolder>
    {
        internal FloatMatrixHolderView(FloatMatrixHolder holder) : base(holder)
        {
        }

        public unsafe NativeFloatMatrix Matrix
        {
            get { return new NativeFloatMatrix(*this.Native.Matrix); }
        }
    }
}
