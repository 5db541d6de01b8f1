namespace Analysis.Bricks.Interop
{
    public class SampleView : NativeViewBase<SampleData>
    {
        internal unsafe SampleView(SampleData sample)
        {
            this.Native = new SampleData(){Info = sample.Info, Position = sample.Position};
        }

        public FloatPoint Position
        {
            get { return this.Native.Position; }
        }

        public unsafe PointList Points
        {
            get { return new PointList(*this.Native.Info); }
        }
    }
}
