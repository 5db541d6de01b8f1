/*
 * Frame kinds in a compressed video stream, with None at zero.
 */
namespace Gardalor.Decoders.Frames
{
    public enum VideoCodecFrameType
    {
        None = 0,
        Iframe = 1,
        Pframe = 2,
        Bframe = 3
    }
}
