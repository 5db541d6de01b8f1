/*
 * Exposes one shared, read-only 800 by 600 FrameSize as a static default.
 */
namespace FrameDecoding
{
    using BufferContracts;

    internal class ResolutionDefaults
    {
        public static readonly FrameSize DefaultSize = new FrameSize(800, 600);
    }
}
