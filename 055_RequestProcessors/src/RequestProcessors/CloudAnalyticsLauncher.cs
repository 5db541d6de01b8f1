using System;
using System.Linq;
using System.Threading.Tasks;
using Gardalor;
using Gardalor.Config;
using Gardalor.ClientServer.WebSockets;
using Gardalor.CloudIntegration;
// ReSharper disable once CheckNamespace

namespace RequestProcessors {
    /// <summary>
    /// Launches cloud analytics for one channel: builds a connection to the least-loaded analytics
    /// server, then opens the camera there and subscribes to its events.
    /// </summary>
    public class CloudAnalyticsLauncher : AnalyticsSubscriberBase {
        /// <summary>
        /// A standard configuration file reader.
        /// </summary>
        private readonly ICommonConfigReader configReader;
        /// <summary>
        /// A class instance with methods for a remote video analytics.
        /// </summary>
        private readonly ServerCore.CloudServerClient cloudServerClient;
        
        private readonly ServerCore.AgentSettings agentSettings;
        /// <summary>
        /// All three dependencies are stored as given. The reader is used for every owner lookup,
        /// and the settings are passed to each new connection.
        /// </summary>
        public CloudAnalyticsLauncher(ICommonConfigReader reader, ServerCore.CloudServerClient client, ServerCore.AgentSettings settings) {
            configReader = reader;
            cloudServerClient = client;
            agentSettings = settings;
        }
        /// <summary>
        /// Establishing a websocket connection to the minimum load analytics server.
        /// </summary>
        /// <param name="channel">Data of the current channel for which the connection is created.</param>
        /// <returns>Web socket connection on the cloud server.</returns>
        public override async Task<WebSocketConnection> LoadChannelSettingsAsync(SecChannel channel) {
            
            var auth = GetOwnerAuthInfo(channel);
            
            // The server choice uses the same credentials that the connection will later
            // authenticate with.
            var ur = await cloudServerClient.GetLeastLoadedServerUrlsAsync(channel, auth);
            
            var watchingRequestParams = new ConnectionSettings(ur, auth);
            var webSocketConnection = new WebSocketConnection(watchingRequestParams, agentSettings);
            // A lost connection and a failed reconnect both close the connection, and the handler
            // captures the channel for its log line. Exceptions in these async handlers are
            // awaited by nothing, so CloseConnectionAsync catches its own.
            webSocketConnection.Disconnected += async () => { await CloseConnectionAsync(webSocketConnection, channel); };
            webSocketConnection.ReconnectFailed += async () => { await CloseConnectionAsync(webSocketConnection, channel); };
            return webSocketConnection;
        }
        /// <summary>
        /// Opens the camera on the analytics server. Uses the channel id as the camera id. Subscribes to analytics events.
        /// </summary>
        /// <param name="connection">The web socket connection to the analytics server on the active server library.</param>
        /// <param name="channel">Data of the current channel for which the camera on the analytics server is launched.</param>
        /// <param name="cancellationToken">A token with which you can cancel the open, the connection, and the notification authorization requests.</param>
        /// <returns>Task.</returns>
        public override async Task SaveChannelSettingsAsync(WebSocketConnection connection, SecChannel channel, System.Threading.CancellationToken cancellationToken) {
            // Failures are logged and not rethrown, so callers never see an exception from
            // launching.
            try {
                // We create a camera with an identifier coinciding with the channel id
                await OpenCameraAsync(connection, channel, cancellationToken);
                //
                // We subscribe to the events of video analytics
                //
                await SubscribeToEventsAsync(connection, channel.Id, cancellationToken);
                AnalyticsLoggers.archiveServerLog.Info($"[{channel.Name} ({channel.Id}), CB ={connection.GetServerUrls()}] " + "Remote Analytics for the Cloud version successfully launched on the camera");
            }
            catch (Exception ex) {
                AnalyticsLoggers.archiveServerLog.Error(ex, $"[{channel.Name} ({channel.Id}), CB ={connection.GetServerUrls()}] " + "Error when creating a camera and subscription to server events of video analytics. ");
            }
        }
        /// <summary>
        /// Opens the camera on the analytics server. The identifier of the camera coincides with the identifier of the channel.
        /// </summary>
        /// <param name="webSocketConnection">The web socket connection to the analytics server on the active server library.</param>
        /// <param name="channel">Data of the current channel for which the camera on the analytics server is launched.</param>
        /// <param name="cancellationToken">A token with which you can cancel the open, the connection, and the notification authorization requests.</param>
        /// <returns>Task.</returns>
        static async Task OpenCameraAsync(WebSocketConnection webSocketConnection, SecChannel channel, System.Threading.CancellationToken cancellationToken) {
            // The connection is checked once before the loop, because it is dereferenced on every
            // attempt.
            if (webSocketConnection == null)
                throw new ArgumentNullException(nameof(webSocketConnection));
            var cmd = CommandFactory.CreateAnalyticsCameraCommand(channel);
            // Retries until the server reports Success or the token is cancelled. The 2-second
            // pause applies only after a non-success response. After a timeout or another
            // exception the next attempt starts at once.
            while(!cancellationToken.IsCancellationRequested) {
                try {
                    var response = await webSocketConnection.SendCommandAsync(cmd);
                    // A null response counts as a failure and is retried.
                    if (response != null && response.GetMessageCode() == MessageCode.Success) {
                        AnalyticsLoggers.archiveServerLog.Debug($"[{channel.Name} ({channel.Id}), CB ={webSocketConnection.GetServerUrls()}] " + "Created a camera on an analytics server.");
                        break;
                    }
                    else {
                        AnalyticsLoggers.archiveServerLog.Warning($"[{channel.Name} ({channel.Id}), CB ={webSocketConnection.GetServerUrls()}] " + $"Could not create a camera on video analytics server, MessageCode ={response?.GetMessageCode()}.We try again");
                        await Task.Delay(2000, cancellationToken);
                    }
                }
                catch (Gardalor.Network.WebSockets.WebSocketRequestTimedOutException) {
                    AnalyticsLoggers.archiveServerLog.Warning($"[{channel.Name} ({channel.Id}), CB ={webSocketConnection.GetServerUrls()}] " + "Could not create a camera on the video analytics server, an expiration of the response timeout for the query.");
                }
                catch (TaskCanceledException) {
                    // Task.Delay throws TaskCanceledException when the token is cancelled during
                    // the pause. This ends the retry loop without propagating.
                    break;
                }
                catch (Exception ex) {
                    AnalyticsLoggers.archiveServerLog.Error(ex, $"[{channel.Name} ({channel.Id}), CB ={webSocketConnection.GetServerUrls()}] " + "Could not create a camera on the video analytics server, an unknown error.");
                }
            }
        }
        /// <summary>
        /// Returns the login and password for obtaining information on available servers for authorized users.
        /// </summary>
        /// <param name="channel">Data of the current channel for which the connection is created.</param>
        /// <returns>Cloud account authorization credentials.</returns>
        AuthInfo GetOwnerAuthInfo(SecChannel channel) {
            try {
                // Is account specified?
                var allAuthCredentials = configReader.GetCommonConfig();
                var cloudAuthCredentials = allAuthCredentials.CloudSettings.CloudAccountCredentials;
                // Account credentials from the cloud settings take priority. The channel-owner
                // lookup below runs only when no account email is configured.
                if (!string.IsNullOrEmpty(cloudAuthCredentials.UserEmail)) {
                    return  new AuthInfo { UserName = cloudAuthCredentials.UserEmail, Password = cloudAuthCredentials.Password };
                }
                // Is the chanel found?
                if (!allAuthCredentials.ChannelsBindings.ContainsKey(channel.Id)) {
                    throw new Exception($"Cameras {channel.Name} no longer on the server, but still trying to start your remote analytics");
                }
                var cameraAccessRights = allAuthCredentials.ChannelsBindings[channel.Id];
                // The root user's group is left out, so root is never chosen as the owner. If no
                // user is named "root", this is null and no group is excluded.
                var rootGroupId = allAuthCredentials.Users.FirstOrDefault(user => user.Name == "root")?.Group.Id;
                // These are the groups allowed real-time viewing of this channel. The query is
                // lazy and is evaluated inside the First call below.
                var channelGroupIds = allAuthCredentials.UserGroups.Where(group => !cameraAccessRights.IsRealTimeForbidden(group) && group.Id != rootGroupId).Select(group => group.Id);
                // This takes the first user in config order whose group qualifies. First throws
                // when no user matches, and that surfaces as the wrapped exception below.
                return allAuthCredentials.Users.First(user => channelGroupIds.Contains(user.Group.Id)).GetAuthInfo();
            }
            catch (Exception ex) {
                // Any failure in the lookup, including a missing user or binding, reaches the
                // caller as one exception with the cause kept as the inner exception.
                throw new Exception("Could not get the owner for the camera, or it is missing.", ex);
            }
        }
        /// <summary>
        /// Closes the web socket connection after it was lost or could not be restored.
        /// </summary>
        /// <param name="connection">The web socket connection to the analytics server on the active server library.</param>
        /// <param name="channel">Data of the current channel for which the camera on the analytics server is launched.</param>
        /// <returns>Task.</returns>
        async Task CloseConnectionAsync(WebSocketConnection connection, SecChannel channel) {
            try {
                // Closing the web socket connection
                //
                await connection.StopAndNotifyAsync();
            }
            catch (Exception ex) {
                // This is only logged as a warning. A close failure must not escape the event
                // handlers that call this method.
                AnalyticsLoggers.archiveServerLog.Warning($"[{channel.Name} ({channel.Id}), CB ={connection.GetServerUrls()}] " + $"Error when closing a web socket connection (65478B09-969E-4551-AC08-F49DAD93B08B): " + ex.Message);
            }
        }
    }
}
