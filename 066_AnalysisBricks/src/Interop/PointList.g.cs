namespace Analysis.Bricks.Interop
{
    public class PointList : NativeViewBase<SampleInfo>
    {
        private PinnedBuffer pinnedPoints;

        public int Count
        {
            get { return this.Native.Count; }
        }

        public float Scale
        {
            get { return this.Native.Scale; }
        }

        public float Offset
        {
            get { return this.Native.Offset; }
        }

        public unsafe FloatPoint this[int index]
        {
            get { return this.Native.Points[index]; }
        }

        public unsafe PointList(FloatPoint[] points)
        {
            this.pinnedPoints = new PinnedBuffer(points);
            if (points == null)
            {
                return;
            }
            this.Native = new SampleInfo()
            {
                Count = points.Length,
                Points = (FloatPoint*)(void*)this.pinnedPoints.GetAddress()
            };
        }

        public unsafe PointList(float offset, float scale, FloatPoint[] points)
        {
            this.pinnedPoints = new PinnedBuffer(points);
            if (points == null)
            {
                return;
            }
            this.Native = new SampleInfo()
            {
                Offset = offset,
                Count = points.Length,
                Points = (FloatPoint*)(void*)this.pinnedPoints.GetAddress(),
                Scale = scale
            };
        }

        internal PointList(SampleInfo info) : base(info)
        {
        }

        protected override void ReleaseHandles()
        {
            this.pinnedPoints?.Dispose();
            this.pinnedPoints = null;
        }
    }
}
