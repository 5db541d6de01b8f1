namespace Analysis.Bricks.Interop
{
    public class SampleListView : NativeViewBase<SampleList>
    {
        internal SampleListView(SampleList list) : base(list)
        {
        }

        public int Count
        {
            get { return this.Native.Count; }
        }

        public unsafe SampleView this[int index]
        {
            get { return new SampleView(this.Native.Samples[index]); }
        }
    }
}
