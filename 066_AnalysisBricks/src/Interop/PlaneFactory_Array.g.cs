namespace Analysis.Bricks.Interop
{
    public class TripleSetView : NativeViewBase<TripleSet>
    {
        internal TripleSetView(TripleSet set) : base(set)
        {
        }

        public int Count
        {
            get { return this.Native.Count; }
        }

        public unsafe TripleView this[int index]
        {
            get { return new TripleView(this.Native.Triples[index]); }
        }
    }
}
