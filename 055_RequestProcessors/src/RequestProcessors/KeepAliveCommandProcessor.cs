/*
 * Handles keep-alive commands with a one-shot timer that is restarted on every keep-alive. If the
 * timer runs out first, the processor sends a "keep-alive expired" error and closes the socket
 * with ProtocolError. Initialize starts the first countdown and ReleaseAsync stops and disposes
 * the timer. Each keep-alive also notifies the connection registry when a workspace is assigned,
 * then gets a reply built from the request.
 */
using System;
using System.Net.WebSockets;
using System.Threading.Tasks;
using System.Timers;
using Gardalor.ClientServer.WebSockets;
using Gardalor.Network.WebSockets.Dto;
using Gardalor.Util.TaskUtility;
using ServerCore;

namespace RequestProcessors
{
    [CommandHandler(CommandType.KeepAlive)]
    internal class KeepAliveCommandProcessor : BaseCommandProcessor<KeepAliveCommand>
    {
        private readonly ConnectionRegistry _operationCounter;
        private readonly Timer _timer;

        /// <summary>
        /// Инициализирует новый экземпляр класса KeepAliveCommandProcessor.
        /// </summary>
        /// <param name="connectionController"></param>
        /// <param name="commandResponseFactory"></param>
        /// <param name="operationCounter"></param>
        /// <param name="timerInterval">Длительность ожидания следующего сообщения keep-alive. Таймер рестартует каждый
        /// раз когда приходит сообщение keep-alive. Если обнаруживаем, что это сообщение не пришло вовремя,
        /// разрываем соединение.</param>
        public KeepAliveCommandProcessor(
            CommandContext connectionController,
            ClientResponder commandResponseFactory,
            ConnectionRegistry operationCounter,
            int timerInterval = 60000)
            : base(connectionController, commandResponseFactory)
        {
            _operationCounter = operationCounter;

            _timer = new Timer(timerInterval);
            _timer.Enabled = false;
            // With AutoReset off, each Start fires Elapsed at most once.
            _timer.AutoReset = false;
            // The async expiry work is handed to TaskLauncher with a message text instead of being
            // awaited inside the event handler.
            _timer.Elapsed += (sender, args) => { TaskLauncher.LaunchTask(TimerElapsedAsync, "Exception during task execution"); };
        }

        /// <inheritdoc />
        protected override async Task ProcessCommandAsync(KeepAliveCommand keepAliveCommand)
        {
            // Stopping and then starting resets the countdown to the full interval; with the
            // default 60000 ms, a keep-alive at 45 s moves expiry to 105 s.
            _timer.Stop();
            _timer.Start();

            // The registry is only told about the keep-alive when a non-empty workspace id is
            // assigned.
            if (ConnectionController.GetAssignedWorkspaceId() != Guid.Empty)
            {
                _operationCounter.KeepAlive(ConnectionController.GetAssignedWorkspaceId(),
                    ConnectionController.GetAuthInfo().UserName);
            }

            var response = CommandResponseFactory.CreateCommandFromRequest((BaseClientCommand)keepAliveCommand);
            await ConnectionController.SendCommandAsync(response);
        }

        private async Task TimerElapsedAsync()
        {
            _timer.Stop();
            // The notice goes out before the close, so the client receives the reason on the
            // still-open connection.
            await SendExpiredNoticeAsync();
            await ConnectionController.CloseConnectionAsync(WebSocketCloseStatus.ProtocolError, "keep-alive expired");
        }

        private async Task SendExpiredNoticeAsync()
        {
            var response = CommandResponseFactory.CreateErrorCommand("keep-alive expired", CommandType.KeepAlive);
            await ConnectionController.SendCommandAsync(response);
        }

        /// <inheritdoc />
        public override void Initialize()
        {
            _timer.Start();
        }

        /// <inheritdoc />
        public override Task ReleaseAsync()
        {
            _timer.Stop();
            _timer.Dispose();
            return Task.CompletedTask;
        }
    }
}
