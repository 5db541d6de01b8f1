/*
 * Stores start, end and thickness in an sR967amqEcxyHMRGJ4Eo struct and reads them back through
 * the getters.
 */
namespace Analysis.Bricks.Interop
{
    public class LineView : NativeViewBase<sR967amqEcxyHMRGJ4Eo>
    {
        /// <summary>
        /// Each call builds a new RasterImage, not the instance given to the constructor.
        /// </summary>
        public RasterImage GetStartPoint() => new RasterImage(mfjmxIhPTUW.Q38mqRQ729b);
        public RasterImage GetEndPoint() => new RasterImage(mfjmxIhPTUW.qdGmq2XM1Xg);
        public UnAHmrmmjXctOwptY0Vx GetThickness() => mfjmxIhPTUW.eg5mqpx1A4Y;
        public LineView(RasterImage start, RasterImage end, UnAHmrmmjXctOwptY0Vx thickness)
        {
            mfjmxIhPTUW = new sR967amqEcxyHMRGJ4Eo
            {
                Q38mqRQ729b = start.mfjmxIhPTUW,
                qdGmq2XM1Xg = end.mfjmxIhPTUW,
                eg5mqpx1A4Y = thickness,
            };
        }
    }
}
