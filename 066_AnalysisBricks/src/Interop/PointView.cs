/*
 * Wraps an image as bULQCLmq6tmSN2KWlDCn, storing the RasterImage's mfjmxIhPTUW field in
 * qrjmqrR2mNi; it has no getters.
 */
namespace Analysis.Bricks.Interop
{
    public class PointView : NativeViewBase<bULQCLmq6tmSN2KWlDCn>
    {
        public PointView(RasterImage image)
        {
            mfjmxIhPTUW = new bULQCLmq6tmSN2KWlDCn
            {
                qrjmqrR2mNi = image.mfjmxIhPTUW,
            };
        }
    }
}
