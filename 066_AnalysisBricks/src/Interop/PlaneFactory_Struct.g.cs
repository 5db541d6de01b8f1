namespace Analysis.Bricks.Interop
{
    public class SourceImageView : NativeViewBase<SourceImageData>
    {
        public SourceImageView(RasterImage image)
        {
            this.Native = new SourceImageData(){Image = image.Native};
        }

        public RasterImage Image
        {
            get { return new RasterImage(this.Native.Image); }
        }
    }
}
