/*
 * Closes the connection when the client stops sending keep-alive commands. A one-shot timer starts
 * in Initialize and is restarted by every keep-alive. If it ever elapses, an error response is
 * sent and the socket is closed with ProtocolError. ReleaseAsync stops and disposes the timer.
 */
using System;
using System.Net.WebSockets;
using System.Threading.Tasks;
using System.Timers;
using Gardalor.Network.WebSockets.Dto;

namespace ArchiveEpisodesAgent.WebSockets
{
    /// <summary>
    /// Оповещение об активности соединения от клиента.
    /// </summary>
    internal class KeepAliveCommandProcessor : BaseCommandProcessor<KeepAliveCommand>
    {
        private readonly Timer _keepAliveTimer;

        /// <param name="keepAliveTimeoutMs">Таймаут времени для оповещения. Передаёт с клиента</param>
        public KeepAliveCommandProcessor(IConnectionController connectionController, ICommandResponseFactory commandResponseFactory, int keepAliveTimeoutMs = 60000)
            : base(connectionController, commandResponseFactory)
        {
            _keepAliveTimer = new Timer(keepAliveTimeoutMs);
            _keepAliveTimer.Enabled = false;
            // One-shot: the timer fires at most once per Start, so only a fresh Start rearms it.
            _keepAliveTimer.AutoReset = false;
            _keepAliveTimer.Elapsed += (_, _) =>
            {
                // Elapsed runs on a timer thread; the async handler is launched there and not
                // awaited.
                _ = Task.Run(async () => await HandleKeepAliveExpiredAsync());
            };
        }

        protected override async Task ProcessCommandAsync(KeepAliveCommand keepAliveCommand)
        {
            // таймер для закрытия соединения
            _keepAliveTimer.Stop();
            // Stop then Start restarts the full interval. With the 60000 ms default, the deadline
            // moves to 60 s after this command.
            _keepAliveTimer.Start();

            var response = CommandResponseFactory.CreateSuccessWithEmptyBody(keepAliveCommand);
            await ConnectionController.SendCommandResponseAsync(response);
        }

        public override void Initialize()
        {
            _keepAliveTimer.Start();
        }

        public override Task ReleaseAsync()
        {
            _keepAliveTimer.Stop();
            _keepAliveTimer.Dispose();
            return Task.CompletedTask;
        }

        private async Task HandleKeepAliveExpiredAsync()
        {
            _keepAliveTimer.Stop();
            await SendKeepAliveExpiredResponseAsync();
            // The error goes out before the close so the client can still receive it. It carries a
            // new request id because no request triggered it.
            await ConnectionController.CloseConnectionAsync(WebSocketCloseStatus.ProtocolError, "keep-alive expired");
        }

        private async Task SendKeepAliveExpiredResponseAsync()
        {
            var response = CommandResponseFactory.CreateError("keep-alive expired", CommandType.KeepAlive);
            await ConnectionController.SendCommandResponseAsync(response);
        }
    }
}
