/*
 * Outcome of handling an RTSP request: handled, or the client was unauthorized.
 */
namespace Gardalor.ClientServer.Rtsp.Responses
{
    internal enum HandlingResult
    {
        Ok,
        ClientUnauthorized
    }
}
