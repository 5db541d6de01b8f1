namespace Analysis.Bricks.Interop
{
    public class ImageSlotView : NativeViewBase<ImageSlot>
    {
        internal ImageSlotView(ImageSlot slot) : base(slot)
        {
        }

        public unsafe RasterImage Image
        {
            get { return new RasterImage(*this.Native.Image); }
        }
    }
}
