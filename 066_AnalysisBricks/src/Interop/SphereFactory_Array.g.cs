namespace Analysis.Bricks.Interop
{
    public class RectListView : NativeViewBase<RectList>
    {
        internal RectListView(RectList list) : base(list)
        {
        }

        public int Count
        {
            get { return this.Native.Count; }
        }

        public unsafe ShortRectPair this[int index]
        {
            get { return this.Native.Rects[index]; }
        }

        public unsafe NativeRegionView Region
        {
            get { return new NativeRegionView(*this.Native.Region); }
        }
    }
}
