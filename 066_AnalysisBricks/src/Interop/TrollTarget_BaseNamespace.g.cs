namespace Analysis.Bricks.Interop
{
    public class RegionHolderView : NativeViewBase<RegionHolder>
    {
        internal RegionHolderView(RegionHolder holder) : base(holder)
        {
        }

        public unsafe NativeRegionView Region
        {
            get { return new NativeRegionView(*this.Native.Region); }
        }
    }

    public class BlockHandleView : NativeViewBase<BlockHandle>
    {
        internal BlockHandleView(BlockHandle handle) : base(handle)
        {
        }

        public unsafe RasterImage Blocks
        {
            get { return new RasterImage(*this.Native.Blocks); }
        }
    }
}
