namespace Analysis.Bricks.Interop
{
    public class ImagePairView : NativeViewBase<ImagePairData>
    {
        public ImagePairView(RasterImage first, RasterImage second)
        {
            this.Native = new ImagePairData(){First = first.Native, Second = second.Native};
        }

        public RasterImage First
        {
            get { return new RasterImage(this.Native.First); }
        }

        public RasterImage Second
        {
            get { return new RasterImage(this.Native.Second); }
        }
    }
}
