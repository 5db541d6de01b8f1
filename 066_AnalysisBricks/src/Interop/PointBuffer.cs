/*
 * Wraps a FloatPoint array in a PointBufferHeader by pinning the array and storing its address and
 * length, so the header and the accessors reach the same elements.
 */
namespace Analysis.Bricks.Interop
{
    public class PointBuffer : NativeViewBase<PointBufferHeader>
    {
        private PinnedBuffer buffer;

        public unsafe PointBuffer(FloatPoint[] points)
        {
            // With null points, this constructor pins nothing and never sets the header.
            if (points != null)
            {
                this.mfjmxIhPTUW = new PointBufferHeader();
                int length = points.Length;
                this.buffer = new PinnedBuffer(points);
                this.mfjmxIhPTUW.I1PmZ6AnOw3 = (FloatPoint*)this.buffer.GetAddress();
                this.mfjmxIhPTUW.VZCmZLw3qoR = length;
            }
        }

        internal PointBuffer(PointBufferHeader header) : base(header)
        {
        }

        [System.Runtime.CompilerServices.SpecialName]
        public int GetCount()
        {
            return this.mfjmxIhPTUW.VZCmZLw3qoR;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public unsafe FloatPoint GetPoint(int index)
        {
            // Indexes the raw pointer with no check against GetCount, and SetPoint writes through
            // the same pointer.
            return this.mfjmxIhPTUW.I1PmZ6AnOw3[index];
        }

        [System.Runtime.CompilerServices.SpecialName]
        public unsafe void SetPoint(int index, FloatPoint point)
        {
            this.mfjmxIhPTUW.I1PmZ6AnOw3[index] = point;
        }

        protected override void ReleaseHandles()
        {
            if (this.buffer != null)
            {
                this.buffer.Dispose();
                this.buffer = null;
            }
        }
    }
}
