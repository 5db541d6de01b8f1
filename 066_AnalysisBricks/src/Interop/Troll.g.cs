namespace Analysis.Bricks.Interop
{
    public class FloatListView : NativeViewBase<FloatList>
    {
        internal FloatListView(FloatList list) : base(list)
        {
        }

        public int Count
        {
            get { return this.Native.Count; }
        }

        public unsafe float this[int index]
        {
            get { return this.Native.Values[index]; }
        }
    }
}
