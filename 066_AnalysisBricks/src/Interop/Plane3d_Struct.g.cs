namespace Analysis.Bricks.Interop
{
    public class ScaledBlockView : NativeViewBase<ScaledBlock>
    {
        public ScaledBlockView(RasterImage image, ShortSize size, ShortOffset padding, double ratio)
        {
            this.Native = new ScaledBlock(){Image = image.Native, Size = size, Padding = padding, Ratio = ratio};
        }

        public RasterImage Image
        {
            get { return new RasterImage(this.Native.Image); }
        }

        public ShortSize Size
        {
            get { return this.Native.Size; }
        }

        public ShortOffset Padding
        {
            get { return this.Native.Padding; }
        }

        public double Ratio
        {
            get { return this.Native.Ratio; }
        }
    }
}
