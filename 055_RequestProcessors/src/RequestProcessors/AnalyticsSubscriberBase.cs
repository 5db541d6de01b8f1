/*
 * Defines a two-step contract for collecting analytics server events. LoadChannelSettingsAsync
 * produces a WebSocketConnection for a channel, and SaveChannelSettingsAsync uses that connection
 * to start collecting. Derived classes rely on the shared SubscribeToEventsAsync helper. It sends
 * a single subscribe command again and again until the server replies Ok or cancellation is
 * requested.
 */
using Gardalor.Config;
using Gardalor.ClientServer.WebSockets;
using Gardalor.Network.WebSockets;
using Logging;
using System;
using System.Threading.Tasks;

namespace RequestProcessors
{
    /// <summary>
    /// Base class for collecting Video Analitycs Server events.
    /// </summary>
    public abstract class AnalyticsSubscriberBase
        : IChannelSettingsStore,
          IAnalyticsLifecycle
    {
        /// <summary>
        /// Request for an object authorizing interaction with the WebSocket_ConnectOfVAS server..
        /// </summary>
        /// <param name="channel">Camera on which requests are to be made</param>
        public abstract Task<WebSocketConnection> LoadChannelSettingsAsync(SecChannel channel);

        /// <summary>
        /// Starts the process of collecting events from the Video Analytics Server..
        /// </summary>
        public abstract Task SaveChannelSettingsAsync(WebSocketConnection connection, SecChannel channel, System.Threading.CancellationToken cancellationToken);

        /// <summary>
        /// Subscribes to receive motion detection events in the Video Analytics Server on the selected camera.
        /// </summary>
        /// <param name="serverWebSocketConnection">Authorized object</param>
        /// <param name="channelId">camera ID</param>
        /// <param name="cancellationToken"></param>
        protected static async Task SubscribeToEventsAsync(WebSocketConnection serverWebSocketConnection, System.Guid channelId, System.Threading.CancellationToken cancellationToken)
        {
            // Both preconditions throw before any attempt is made: the connection must be non-null
            // and must already report itself as connected.
            if (serverWebSocketConnection == null)
            {
                throw new ArgumentNullException(nameof(serverWebSocketConnection));
            }
            else
            {
                if (!serverWebSocketConnection.GetIsConnected())
                {
                    throw new ArgumentException("WebSocketConnection should have IsConnected = true", nameof(serverWebSocketConnection));
                }
            }

            // The command is built once and the same instance is resent on every retry.
            var command = CommandFactory.CreateSubscribeEventsCommand(channelId);

            // The loop ends only on an Ok reply, on a token seen as cancelled here, or on a
            // TaskCanceledException.
            while (!cancellationToken.IsCancellationRequested)
            {
                try
                {
                    var response = await serverWebSocketConnection.SendCommandAsync(command);
                    // A null reply and any code other than Ok both count as a failed attempt.
                    if (response != null && response.GetMessageCode() == MessageCode.Ok)
                    {
                        AnalyticsLoggers.archiveServerLog.Debug($"[{channelId}] Subscribe to receive events from an analytics server.");
                        break;
                    }
                    AnalyticsLoggers.archiveServerLog.Warn($"[{channelId}] Failed to subscribe to events from the analytics server, "
                        + $"MessageCode={response?.GetMessageCode()}.We try again");

                    // This waits 2 seconds between attempts; cancelling during the wait throws
                    // TaskCanceledException, which the handler below turns into a loop exit.
                    await System.Threading.Tasks.Task.Delay(2000, cancellationToken);
                }
                catch (WebSocketRequestTimedOutException ex)
                {
                    // After a timeout the next attempt starts at once, with no delay.
                    AnalyticsLoggers.archiveServerLog.Warn($"[{channelId}] Failed to subscribe to events from the analytics server, "
                        + "Expite Timeout Answer for Request " + $"(RequestId = {ex.RequestId}, CommandType = {ex.CommandType}.");
                }
                catch (TaskCanceledException)
                {
                    // Cancellation ends the helper normally, without an exception, even if the
                    // subscription never succeeded.
                    break;
                }
                catch (System.Exception ex)
                {
                    AnalyticsLoggers.archiveServerLog.Error(ex, $"[{channelId}] Failed to Subscribe to Events from the Analytics Server, an unknown error.");
                    // ContinueWith absorbs a cancelled delay, so that cancellation is then noticed
                    // by the loop condition rather than thrown.
                    await System.Threading.Tasks.Task.Delay(2000, cancellationToken).ContinueWith(t => { });
                }
            }
        }
    }
}
