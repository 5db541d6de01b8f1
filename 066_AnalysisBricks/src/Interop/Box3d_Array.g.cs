namespace Analysis.Bricks.Interop
{
    public class CounterView : NativeViewBase<CounterData>
    {
        internal CounterView(CounterData counter) : base(counter)
        {
        }

        public int Value
        {
            get { return this.Native.Value; }
        }
    }
}
