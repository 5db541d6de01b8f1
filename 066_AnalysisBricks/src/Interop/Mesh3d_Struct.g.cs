namespace Analysis.Bricks.Interop
{
    public class ImageRefView : NativeViewBase<ImageRefData>
    {
        internal ImageRefView(ImageRefData data) : base(data)
        {
        }

        public unsafe RasterImage Image
        {
            get { return new RasterImage(*this.Native.Image); }
        }
    }
}
