/*
 * Answers a client command to stop earlier requested media streams. The request ids from the
 * command pass through the injected data query session's filter, the filtered result is wrapped in
 * a response object, serialized to JSON and encoded as UTF-8, then sent back as a command
 * response.
 */
using System;
using System.Text;
using System.Threading.Tasks;
using Gardalor.ClientServer.Owin.WebSockets.DTO;
using Gardalor.ClientServer.WebSockets;
using Gardalor.Network.WebSockets.Dto;
using Newtonsoft.Json;
using ServerCore;

namespace RequestProcessors
{
    //Клиент прислал команду остановки ранее запрошенных прокруток.
    [CommandHandler(CommandType.StopMediaStreams)]
    internal class StopMediaStreamsProcessor : BaseCommandProcessor<StopMediaStreamsCommand>
    {
        private readonly IDataQuerySession dataQuerySession;

        public StopMediaStreamsProcessor(CommandContext context, ClientResponder responder, IDataQuerySession dataQuerySession) : base(context, responder)
        {
            this.dataQuerySession = dataQuerySession;
        }

        protected override async Task ProcessCommandAsync(StopMediaStreamsCommand command)
        {
            var requestIds = command.StopMediaStreamParams.RequestIdsToStop;
            // Only the filtered ids reach the response, not the ids exactly as the client sent
            // them.
            var json = JsonConvert.SerializeObject(new StopMediaStreamsResponse(dataQuerySession.FilterChannelIds(requestIds)));
            var payload = Encoding.UTF8.GetBytes(json);
            // Echoing the command's request id and type lets the client match this reply to its
            // request, and Success is set without checking what the filter returned.
            var response = new CommandResponse(command.RequestId, command.CommandType, MessageCode.Success, payload);
            await this.ConnectionController.SendResponseAsync(response);
        }
    }
}
