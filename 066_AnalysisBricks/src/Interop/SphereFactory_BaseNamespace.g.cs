namespace Analysis.Bricks.Interop
{
    public class ImageHolderView : NativeViewBase<ImageHolder>
    {
        internal ImageHolderView(ImageHolder holder) : base(holder)
        {
        }

        public unsafe RasterImage Image
        {
            get { return new RasterImage(*this.Native.Image); }
        }
    }
}
