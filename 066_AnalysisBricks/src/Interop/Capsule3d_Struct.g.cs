namespace Analysis.Bricks.Interop
{
    public class MatrixView : NativeViewBase<PixelMatrixPair>
    {
        public MatrixView(NativeFloatMatrix matrix)
        {
            this.Native = new PixelMatrixPair(){Matrix = matrix.Native};
        }

        public NativeFloatMatrix Matrix
        {
            get { return new NativeFloatMatrix(this.Native.Matrix); }
        }
    }
}
