/*
 * Handles the TryAddClientConnection command. It asks the shared registry whether the given user
 * and client may connect to the given server, wraps the answer in TryAddClientConnectionResponse,
 * and sends it back as UTF-8 JSON. The reply reuses the request id and command type, so the caller
 * can match it to its request.
 */
using System;
using System.Text;
using System.Threading.Tasks;
using Gardalor.ClientServer;
using Gardalor.ClientServer.WebSockets;
using Gardalor.Network.WebSockets.Dto;
using Newtonsoft.Json;
using ServerCore;
using CommandHandlerAttribute = ServerCore.CommandHandlerAttribute;

namespace RequestProcessors
{
    [CommandHandler(CommandType.TryAddClientConnection)]
    class TryAddClientConnectionProcessor :
        BaseCommandProcessor<TryAddClientConnectionCommand>
    {
        readonly IRemoteConnectionRegistry _connectionRegistry;

        public TryAddClientConnectionProcessor(CommandContext context, ClientResponder responder, IRemoteConnectionRegistry connectionRegistry) :
            base(context, responder)
        {
            _connectionRegistry = connectionRegistry;
        }

        protected override async Task ProcessCommandAsync(TryAddClientConnectionCommand c)
        {
            // Serialized with JsonConvert's default settings, unlike the factory's success
            // messages, which accept caller settings.
            var json = JsonConvert.SerializeObject(new TryAddClientConnectionResponse(_connectionRegistry.CanAccess(c.User, c.ClientId, c.ServerId)));
            var output = Encoding.UTF8.GetBytes(json);
            // SuccessData is the code CreateSuccessMessage also uses for replies whose payload
            // holds a result.
            var succesCommand = new CommandResponse(c.RequestId, c.CommandType, MessageCode.SuccessData, output);

            await ConnectionController.SendAsync(succesCommand);
        }
    }
}
