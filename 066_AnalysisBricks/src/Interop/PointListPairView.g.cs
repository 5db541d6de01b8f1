namespace Analysis.Bricks.Interop
{
    public class PointListPairView : NativeViewBase<PointListPair>
    {
        public PointListPairView(PointList first, PointList second)
        {
            this.Native = new PointListPair(){First = first.Native, Second = second.Native};
        }

        public PointList First
        {
            get { return new PointList(this.Native.First); }
        }

        public PointList Second
        {
            get { return new PointList(this.Native.Second); }
        }
    }
}
