namespace Analysis.Bricks.Interop
{
    public class WeightedEntriesView : NativeViewBase<WeightedEntries>
    {
        internal WeightedEntriesView(WeightedEntries entries) : base(entries)
        {
        }

        public int Count
        {
            get { return this.Native.Count; }
        }

        public unsafe WeightedBounds this[int index]
        {
            get { return this.Native.Entries[index]; }
        }
    }
}
