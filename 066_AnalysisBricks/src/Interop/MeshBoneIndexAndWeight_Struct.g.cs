namespace Analysis.Bricks.Interop
{
    public class ImagePointBufferView : NativeViewBase<ImagePointBufferData>
    {
        public ImagePointBufferView(RasterImage image, PointBuffer points)
        {
            this.Native = new ImagePointBufferData(){Image = image.Native, Points = points.Native};
        }
    }
}
