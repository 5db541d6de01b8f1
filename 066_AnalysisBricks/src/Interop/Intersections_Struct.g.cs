namespace Analysis.Bricks.Interop
{
    public class BlockLayerView : NativeViewBase<BlockLayer>
    {
        public BlockLayerView(RasterImage data, int width, int height)
        {
            this.Native = new BlockLayer(){Data = data.Native, Width = width, Height = height};
        }

        public int Width
        {
            get { return this.Native.Width; }
        }

        public int Height
        {
            get { return this.Native.Height; }
        }
    }

    public class ImagePointsView : NativeViewBase<ImagePointsData>
    {
        public ImagePointsView(RasterImage image, PointBuffer first, PointBuffer second)
        {
            this.Native = new ImagePointsData(){Image = image.Native, First = first.Native, Second = second.Native};
        }
    }

    public class ImageRangeView : NativeViewBase<ImageRangeData>
    {
        public ImageRangeView(RasterImage image, double first, double second)
        {
            this.Native = new ImageRangeData(){Image = image.Native, First = first, Second = second};
        }
    }
}
