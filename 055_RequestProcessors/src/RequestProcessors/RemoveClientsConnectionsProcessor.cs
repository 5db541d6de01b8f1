/*
 * Handles the RemoveClientsConnections command. It removes one server's listed expired client
 * connections from the shared registry, then sends a bare Success reply carrying the request id
 * and command type. It keeps no state of its own between calls.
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
    [CommandHandler(CommandType.RemoveClientsConnections)]
    class RemoveClientsConnectionsProcessor :
        BaseCommandProcessor<RemoveClientsConnectionsCommand>
    {
        readonly IRemoteConnectionRegistry _connectionRegistry;

        public RemoveClientsConnectionsProcessor(CommandContext context, ClientResponder responder, IRemoteConnectionRegistry connectionRegistry) :
            base(context, responder)
        {
            _connectionRegistry = connectionRegistry;
        }

        protected override async Task ProcessCommandAsync(RemoveClientsConnectionsCommand c)
        {
            // The connection list is passed first and the server id second, the reverse of the
            // argument order AddConnections uses.
            _connectionRegistry.RemoveConnections(c.ExpiredClientConnections, c.ServerId);
            var f = new CommandResponse(c.RequestId, c.CommandType, MessageCode.Success);
            await ConnectionController.SendAsync(f);
        }
    }
}
