/*
 * Handles a client's report of kilobytes received. It stores the figure in the counter, reads the
 * overload status, forces Overload when Speed exceeds 1, and replies with that status as UTF-8
 * JSON.
 */
namespace RequestProcessors
{
    using Gardalor.ClientServer.WebSockets;
    using Gardalor.Network.WebSockets.Dto;
    using ServerCore;
    using System;
    using System.Text;
    using System.Threading.Tasks;

    [CommandHandler(CommandType.ReceivedMessagesReport)]
    internal class ReceivedMessagesReportCommandProcessor : BaseCommandProcessor<ReceivedMessagesReportCommand>
    {
        private readonly IPlaybackControl _counter;

        public ReceivedMessagesReportCommandProcessor(
            CommandContext connectionController,
            ClientResponder commandResponseFactory,
            IPlaybackControl counter)
            : base(connectionController, commandResponseFactory)
        {
            _counter = counter;
        }

        protected override async Task ProcessCommandAsync(ReceivedMessagesReportCommand c)
        {
            int kilobytes = c.ReceivedMessagesReportParams.KilobytesReceived;
            _counter.SetSpeed(kilobytes);

            // The counter must actually be a ConnectionLoadMonitor, or this cast throws
            // InvalidCastException.
            var status = ((ConnectionLoadMonitor)_counter).GetOverloadStatus();
            // Speed above 1 overrides the computed status: Speed 2 gives Overload whatever
            // GetOverloadStatus returned, while Speed exactly 1 keeps it.
            if (((ConnectionLoadMonitor)_counter).Speed > 1)
            {
                status = ConnectionOverloadStatus.Overload;
            }
            var response = CreateReportResponse(c.RequestId, status);
            await ConnectionController.SendCommandAsync(response);
        }

        private static CommandResponse CreateReportResponse(Guid requestId, ConnectionOverloadStatus status)
        {
            string responseText = JsonHelper.Serialize(new ReceivedMessagesReportResponsePayload(status));
            byte[] bodyBytes = Encoding.UTF8.GetBytes(responseText);

            // The reply reuses the request id and always carries MessageCode.Success.
            return new CommandResponse(requestId, CommandType.ReceivedMessagesReport, MessageCode.Success, bodyBytes);
        }
    }
}
