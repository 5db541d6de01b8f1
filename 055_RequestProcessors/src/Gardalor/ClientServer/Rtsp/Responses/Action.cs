/*
 * Follow-up actions an RTSP response can carry, None among them.
 */
namespace Gardalor.ClientServer.Rtsp.Responses
{
    internal enum Action
    {
        StartFramesSending,
        TerminateSession,
        None,
        StopFramesSending
    }
}
