namespace Analysis.Bricks.Interop
{
    public class TagValueView : NativeViewBase<TagValue>
    {
        internal TagValueView(TagValue tag) : base(tag)
        {
        }

        public unsafe RasterImage Source
        {
            get { return new RasterImage(*this.Native.Source); }
        }

        public unsafe RasterImage Target
        {
            get { return new RasterImage(*this.Native.Target); }
        }

        public unsafe byte this[int index]
        {
            get { return this.Native.Values[index]; }
            set { this.Native.Values[index] = value; }
        }

        public unsafe void ShareValuesFrom(TagValueView other)
        {
            this.Native.Values = other.Native.Values;
        }
    }
}
