namespace Analysis.Bricks.Interop
{
    public class ImageGridView : NativeViewBase<ImageGrid>
    {
        public int Width
        {
            get { return this.Native.Width; }
        }

        public int Height
        {
            get { return this.Native.Height; }
        }

        public unsafe Offset2D this[int z, int x]
        {
            get { return this.Native.Offsets[x + z * this.Native.Width]; }
        }

        internal ImageGridView(ImageGrid grid) : base(grid)
        {
        }
    }
}
