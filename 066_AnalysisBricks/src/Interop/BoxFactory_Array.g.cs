namespace Analysis.Bricks.Interop
{
    public class PixelBoundsFlagView : NativeViewBase<PixelBoundsFlag>
    {
        internal PixelBoundsFlagView(PixelBoundsFlag flag) : base(flag)
        {
        }

        public ShortRectPair Bounds
        {
            get { return this.Native.Bounds; }
        }

        public bool Enabled
        {
            get { return this.Native.Enabled; }
        }
    }
}
