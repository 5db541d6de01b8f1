/*
 * Wraps an image as xDjynnmaJZsmvVFRBGMf, storing the RasterImage's mfjmxIhPTUW field in
 * S6SmaPmaM0Q; it exposes no getters.
 */
namespace Analysis.Bricks.Interop
{
    public class OffsetView : NativeViewBase<xDjynnmaJZsmvVFRBGMf>
    {
        public OffsetView(RasterImage image)
        {
            mfjmxIhPTUW = new xDjynnmaJZsmvVFRBGMf
            {
                S6SmaPmaM0Q = image.mfjmxIhPTUW,
            };
        }
    }
}
