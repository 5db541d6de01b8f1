using Gardalor.Network.WebSockets;
using Gardalor.Network.WebSockets.Dto;

using ArchiveEpisodesAgent.WebSockets;

using Serilog;

using System;
using System.Net.WebSockets;
using System.Timers;
using System.Threading.Tasks;
using System.Threading.Tasks.Dataflow;
using System.Collections.Concurrent;

namespace AgentCore
{
    #region WebSocket Controller

    /// <summary>
    /// Answers each keep-alive command and closes the connection when none arrives within the
    /// interval, which defaults to 60000 ms.
    /// </summary>
    internal class KeepAliveHandler : CommandHandler<KeepAliveCommand>
    {

        #region Base members override

        private readonly Timer keepAliveTimer;

        public KeepAliveHandler(IWebSocketTransport transport, IMessageFactory messageFactory, int keepAliveInterval = 60000) : base(transport, messageFactory)
        {
            // Timer to maintain the keep-alive functionality
            //
            keepAliveTimer = new Timer(keepAliveInterval);
            keepAliveTimer.Enabled = false;
            // One-shot timer: it fires once per silence period, and only a received keep-alive or
            // Start arms it again.
            keepAliveTimer.AutoReset = false;
            keepAliveTimer.Elapsed += OnTimerElapsed;
        }


        /// <summary>
        /// Stop then Start restarts the full interval, so the deadline is always measured from the
        /// latest keep-alive.
        /// </summary>
        protected override async Task SendAsync(KeepAliveCommand command)
        {
            // Reset the keep-alive timer
            keepAliveTimer.Stop();
            keepAliveTimer.Start();

            // Prepare the command acknowledgement packet
            //
            CommandEnvelope k = GetContext().CreateResponseMessage(command);


            // Send command response
            await GetConnection().SendMessageAsync(k).ConfigureAwait(false);
        }


        public override void Start()
        {
            // Start the keep-alive timer
            keepAliveTimer.Start();
        }


        /// <summary>
        /// The timer is disposed here, so Start and SendAsync must not run after completion.
        /// </summary>
        public override Task CompleteAsync()
        {
            // Stop the keep-alive timer
            keepAliveTimer.Stop();

            // Dispose allocated resources
            keepAliveTimer.Dispose();

            // complete the clean-up process asynchronously
            return Task.CompletedTask;
        }

        #endregion


        #region Non-public members

        private async Task ExpireConnectionAsync()
        {
            // Stop the keep-alive timer
            keepAliveTimer.Stop();

            // If no keep-alive pakets received within the keep-alive interval treat 
            // such communication situation as the communication error and try 
            // to disconnect the client system.
            //
            await SendExpiredNoticeAsync().ConfigureAwait(false);
            // The notice goes out before the close, because nothing can be sent once the socket is
            // closing.
            await GetConnection()
                .CloseAsync(WebSocketCloseStatus.ProtocolError, "keep-alive expired")
                .ConfigureAwait(false);
        }


        private async Task SendExpiredNoticeAsync()
        {
            // Prepare the command
            CommandEnvelope u = GetContext()
                .ComposeCommand("keep-alive expired", CommandType.KeepAlive);

            await GetConnection().SendMessageAsync(u).ConfigureAwait(false);
        }


        /// <summary>
        /// Elapsed runs on a thread-pool thread and cannot await, so the async expiry is queued and
        /// its task is not observed.
        /// </summary>
        private void OnTimerElapsed(object sender, ElapsedEventArgs e) => Task.Run(OnExpireTimerAsync);


        private async Task OnExpireTimerAsync()
        {
            // Failures would otherwise be lost in the unobserved task, so they are logged instead.
            try
            {
                // Send the request to the remote side and await for response
                //
                await ExpireConnectionAsync().ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                // Log the error
                this.GetLogger()
                    .Error(
                        ex, 
                        "Interrupt the client due to keep-alive error: {Message}",
                        ex.Message);
            }
        }

        #endregion
    }

    #endregion
}
