namespace Analysis.Bricks.Interop
{
    public class TargetImageView : NativeViewBase<TargetImageData>
    {
        public TargetImageView(RasterImage image)
        {
            this.Native = new TargetImageData(){Image = image.Native};
        }

        public RasterImage Image
        {
            get { return new RasterImage(this.Native.Image); }
        }
    }
}
