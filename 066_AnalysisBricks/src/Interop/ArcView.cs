/*
 * Holds a BlockDescriptor assembled from the body's mfjmxIhPTUW field together with the given size
 * and padding values.
 */
namespace Analysis.Bricks.Interop
{
    public class ArcView : NativeViewBase<BlockDescriptor>
    {
        public ArcView(RasterImage body, ShortSize size, ShortOffset padding)
        {
            mfjmxIhPTUW = new BlockDescriptor
            {
                Body = body.mfjmxIhPTUW,
                Size = size,
                Padding = padding,
            };
        }
    }
}
