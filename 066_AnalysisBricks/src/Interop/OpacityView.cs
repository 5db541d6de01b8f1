namespace Analysis.Bricks.Interop
{
    public class OpacityView : NativeViewBase<aHJCjNma2GCbfkKx0XIt>
    {
        public double GetOpacity() => mfjmxIhPTUW.YjDmaHKov6q;
        /// <summary>
        /// The constructor is internal, so only this assembly can build one from a raw result.
        /// </summary>
        internal OpacityView(aHJCjNma2GCbfkKx0XIt value) : base(value)
        {
        }
    }
}
