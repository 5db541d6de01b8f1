/*
 * Pairs an o25NWkmmkYpc9KMe4ngR origin with an extent in a b2Al6pmqZf1hmw7lA1R9; the public
 * constructor assembles one, the internal one takes an existing struct.
 */
namespace Analysis.Bricks.Interop
{
    public class SegmentView : NativeViewBase<b2Al6pmqZf1hmw7lA1R9>
    {
        /// <summary>
        /// Each call builds a new o25NWkmmkYpc9KMe4ngR from the stored field.
        /// </summary>
        public o25NWkmmkYpc9KMe4ngR GetOrigin() => new o25NWkmmkYpc9KMe4ngR(mfjmxIhPTUW.OWVmqA85gVs);
        public UnAHmrmmjXctOwptY0Vx GetExtent() => mfjmxIhPTUW.zk7mqeDnZq4;
        public SegmentView(o25NWkmmkYpc9KMe4ngR origin, UnAHmrmmjXctOwptY0Vx extent)
        {
            mfjmxIhPTUW = new b2Al6pmqZf1hmw7lA1R9
            {
                OWVmqA85gVs = origin.mfjmxIhPTUW,
                zk7mqeDnZq4 = extent,
            };
        }
        internal SegmentView(b2Al6pmqZf1hmw7lA1R9 value) : base(value)
        {
        }
    }
}
