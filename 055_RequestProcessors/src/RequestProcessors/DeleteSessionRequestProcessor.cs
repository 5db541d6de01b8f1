/*
 * Registers the "delete_session" request without authentication. The processor adds no behaviour
 * and relies entirely on RequestProcessorBase.
 */
using Gardalor.ClientServer;
using ServerCore;

namespace RequestProcessors
{
    [RawRequestProcessorRegInfo(RequestName = "delete_session", NeedAuth = false, RequestProcessorType = typeof(DeleteSessionRequestProcessor))]
    class DeleteSessionRequestProcessor : RequestProcessorBase
    {
        public DeleteSessionRequestProcessor()
        {
        }
    }
}
