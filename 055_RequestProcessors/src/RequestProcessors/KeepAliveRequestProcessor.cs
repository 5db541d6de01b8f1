/*
 * Handles a client session keep-alive request by asking the connection registry to keep the
 * caller's connection alive, based on its client data and user.
 */
using Gardalor.ClientServer;
using ServerCore;

namespace RequestProcessors
{
    [RequestProcessorRegInfo(NeedAuth = true, NeedConfig = false, NeedLicense = true, NeedSameVersion = false)]
    internal class KeepAliveRequestProcessor : RequestProcessor<ClientSessionKeepAliveRequest>
    {
        private readonly ConnectionRegistry mConnectionRegistry;

        public KeepAliveRequestProcessor(ConnectionRegistry connectionRegistry)
        {
            mConnectionRegistry = connectionRegistry;
        }

        protected override void ProcessRequestInternal(ClientSessionKeepAliveRequest request)
        {
            // ClientData and User come from the RequestProcessor base class for the current
            // request. The registry uses them to find which session to refresh.
            mConnectionRegistry.KeepClientAliveByToken(ClientData, User);
        }
    }
}
