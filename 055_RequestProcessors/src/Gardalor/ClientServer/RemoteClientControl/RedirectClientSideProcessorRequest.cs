/*
 * Wraps a client-side command processor in a serializable request that also carries server URLs
 * and auth info, and passes Guid.Empty as the id to the base request.
 */
using System;
using System.Runtime.Serialization;
using Gardalor;
using Gardalor.ClientServer;
using Logging;
using ServerCore;

namespace Gardalor.ClientServer.RemoteClientControl
{
    /// <inheritdoc />
    [Serializable]
    [ClientData]
    public class RedirectClientSideProcessorRequest : SingleObjectRequest
    {
        /// <summary>
        /// OptionalField lets serialized data that lacks this field still deserialize, in which
        /// case the field stays null.
        /// </summary>
        [OptionalField] private readonly IClientCommandProcessor _clientSideProcessor;
        public IClientCommandProcessor ClientSideProcessor => _clientSideProcessor;

        public RedirectClientSideProcessorRequest(ServerUrls serverUrls, AuthInfo authInfo, IClientCommandProcessor commandProcessor) : 
            base(serverUrls, Guid.Empty, authInfo)
        {
            _clientSideProcessor = commandProcessor;
        }
    }
}
