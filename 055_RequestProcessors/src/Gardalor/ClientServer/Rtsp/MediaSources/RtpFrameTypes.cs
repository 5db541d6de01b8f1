/*
 * Kinds of RTP frames by codec and frame type, plus G.711 audio.
 */
namespace Gardalor.ClientServer.Rtsp.MediaSources
{
    internal enum RtpFrameTypes
    {
        Mjpeg,
        H264I,
        H264P,
        H264B,
        H265I,
        H265P,
        G711U
    }
}
