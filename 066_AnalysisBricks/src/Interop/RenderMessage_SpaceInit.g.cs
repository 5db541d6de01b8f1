namespace Analysis.Bricks.Interop
{
    public class NativeRegionView : NativeViewBase<NativeRegion>
    {
        public int Width
        {
            get { return this.Native.Width; }
        }

        public int Height
        {
            get { return this.Native.Height; }
        }

        public unsafe byte this[int index]
        {
            get { return this.Native.Data[index]; }
            set { this.Native.Data[index] = value; }
        }

        internal NativeRegionView(NativeRegion region) : base(region)
        {
        }
    }
}
