namespace Analysis.Bricks.Interop
{
    public class ImageRegionView : NativeViewBase<ImageRegionData>
    {
        public ImageRegionView(RasterImage image, ShortRectPair region)
        {
            this.Native = new ImageRegionData(){Image = image.Native, Region = region};
        }
    }
}
