/*
 * Handles the ForceAddClientConnections command. It registers one server's current client
 * connections in the shared registry and replies with a bare Success carrying the request id and
 * command type. The server id is kept so that ReleaseAsync can remove that server's entries when
 * the processor is released.
 */
using System;
using System.Threading.Tasks;
using Gardalor.ClientServer;
using Gardalor.ClientServer.WebSockets;
using Gardalor.Network.WebSockets.Dto;
using ServerCore;
using CommandHandlerAttribute = ServerCore.CommandHandlerAttribute;

namespace RequestProcessors
{
    [CommandHandler(CommandType.ForceAddClientConnections)]
    class ForceAddClientConnectionsProcessor :
        BaseCommandProcessor<ForceAddClientConnectionsCommand>
    {
        readonly IRemoteConnectionRegistry _connectionRegistry;
        /// <summary>
        /// Stays Guid.Empty until a command is processed, so a release before any command passes
        /// Guid.Empty to RemoveConnection.
        /// </summary>
        private Guid _serverId = Guid.Empty;

        public ForceAddClientConnectionsProcessor(CommandContext context, ClientResponder responder, IRemoteConnectionRegistry connectionRegistry) :
            base(context, responder)
        {
            _connectionRegistry = connectionRegistry;
        }

        protected override async Task ProcessCommandAsync(ForceAddClientConnectionsCommand c)
        {
            _serverId = c.ServerId;
            _connectionRegistry.AddConnections(c.ServerId, c.CurrentClientConnections);
            var f = new CommandResponse(c.RequestId, c.CommandType, MessageCode.Success);
            await ConnectionController.SendAsync(f);
        }

        public override async Task ReleaseAsync()
        {
            _connectionRegistry.RemoveConnection(_serverId);
        }
    }
}
