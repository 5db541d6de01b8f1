/*
 * Packs two PointList values, an offset and primary and secondary doubles into a
 * jwWSLvmqUhFHBboMpoJa, the same struct AngleHandleProvider names as its middle type argument.
 */
namespace Analysis.Bricks.Interop
{
    public class RotatedRectView : NativeViewBase<jwWSLvmqUhFHBboMpoJa>
    {
        public RotatedRectView(PointList first, PointList second, ShortOffset offset, double primary, double secondary)
        {
            mfjmxIhPTUW = new jwWSLvmqUhFHBboMpoJa
            {
                btJmqtrADvU = first.mfjmxIhPTUW,
                J1pmqsWccNH = second.mfjmxIhPTUW,
                YiImqXsh5PH = offset,
                gxOmqIEkOR7 = primary,
                zrZmqSF1gje = secondary,
            };
        }
    }
}
