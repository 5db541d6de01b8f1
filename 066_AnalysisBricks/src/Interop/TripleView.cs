/*
 * Holds a copy of a TripleHeader and returns its three float fields, one getter each.
 */
namespace Analysis.Bricks.Interop
{
    public class TripleView : NativeViewBase<TripleHeader>
    {
        internal TripleView(TripleHeader header)
        {
            // The fields are copied into a new header, so the view keeps its own copy of the three
            // values.
            this.mfjmxIhPTUW = new TripleHeader { KwHmZD8nvUY = header.KwHmZD8nvUY, TvsmZnRnMYp = header.TvsmZnRnMYp, v9VmZwZckuQ = header.v9VmZwZckuQ };
        }

        [System.Runtime.CompilerServices.SpecialName]
        public float GetFirst()
        {
            return this.mfjmxIhPTUW.KwHmZD8nvUY;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public float GetSecond()
        {
            return this.mfjmxIhPTUW.TvsmZnRnMYp;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public float GetThird()
        {
            return this.mfjmxIhPTUW.v9VmZwZckuQ;
        }
    }
}
