namespace Analysis.Bricks.Interop
{
    public class PixelGridView : NativeViewBase<PixelGrid>
    {
        internal PixelGridView(PixelGrid grid) : base(grid)
        {
        }

        public unsafe ImageGridView Grid
        {
            get { return new ImageGridView(*this.Native.Grid); }
        }
    }
}
