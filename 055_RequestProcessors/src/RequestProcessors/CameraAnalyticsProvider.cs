/*
 * Implements the subscriber for a camera. It builds a WebSocketConnection from server URLs
 * returned by the cloud client, using owner credentials read from the common configuration. It
 * then subscribes to the camera's events through the base helper. The save step logs its own
 * failures and does not rethrow them.
 */
using Gardalor;
using Gardalor.Config;
using Gardalor.ClientServer.WebSockets;
using System.Threading.Tasks;
using Gardalor.Network.WebSockets;
using Gardalor.Util;
using ServerCore;
using System;

namespace RequestProcessors
{
    public class CameraAnalyticsProvider
        : AnalyticsSubscriberBase
    {
        /// <summary>
        /// Source of the SuperUser and SuperPass values used as every channel's owner.
        /// </summary>
        private readonly ICommonConfigReader configReader;
        private readonly CloudServerClient cloudServerClient;
        private readonly AgentSettings agentSettings;

        /// <param name="configReader">Interface for reading the server camera configuration file</param>
        /// <param name="cloudServerClient">Client for requesting the server addresses of the camera</param>
        /// <param name="agentSettings">Settings passed to the created connection</param>
        public CameraAnalyticsProvider(ICommonConfigReader configReader, CloudServerClient cloudServerClient, AgentSettings agentSettings)
        {
            this.cloudServerClient = cloudServerClient;
            this.configReader = configReader;
            this.agentSettings = agentSettings;
        }

        /// <summary>
        /// Request for an object authorizing interaction with the WebSocket_ConnectOfVAS server.
        /// </summary>
        /// <param name="channel">Camera on which requests are to be made.</param>
        public async override Task<WebSocketConnection> LoadChannelSettingsAsync(SecChannel channel)
        {
            // The owner is resolved first, so a configuration failure throws before any request
            // goes to the cloud client.
            var owner = GetOwner(channel);

            var url = await cloudServerClient.GetServerUrlsAsync(channel, owner);
            // The connection is only constructed here; the base subscribe helper later rejects one
            // that does not report itself as connected.
            return new WebSocketConnection(new ConnectionSettings(url, owner), agentSettings);
        }

        /// <summary>
        /// Starts the process of collecting events from the Video Analytics Server..
        /// </summary>
        /// <param name="connection">The object required to subscribe to the events of the Video Analytics Server.</param>
        /// <param name="channel">The camera.</param>
        /// <param name="cancellationToken">Cancellation token.</param>
        public async override Task SaveChannelSettingsAsync(WebSocketConnection connection, SecChannel channel, System.Threading.CancellationToken cancellationToken)
        {
            try
            {
                // Returns after an Ok reply or after cancellation; the info line below follows any
                // normal return.
                await SubscribeToEventsAsync(connection, channel.Id, cancellationToken);
                AnalyticsLoggers.archiveServerLog.Info($"[{channel.Name} ({channel.Id}), CB ={connection.GetServerUrls()}] "
                    + "Remote Analytics for the Main Version Successfully launched on the camera ");
            }
            catch (Exception ex)
            {
                // Argument errors from the helper and any other exception end up here and are
                // logged, not rethrown.
                AnalyticsLoggers.archiveServerLog.Error(ex, $"[{channel.Name} ({channel.Id}), CB ={connection.GetServerUrls()}] " +
                "Error on subscribing to video analytics server events.We try again");
            }
        }

        /// <summary>
        /// The channel is used only to label the error; every channel gets the same configured
        /// credentials.
        /// </summary>
        private AuthInfo GetOwner(SecChannel channel)
        {
            try
            {
                CommonConfig commonConfig = configReader.GetCommonConfig();
                return AuthInfo.CreateFromStrings(commonConfig.SuperUser, commonConfig.SuperPass);
            }
            catch (Exception exc)
            {
                // Any failure reading the config or building AuthInfo is rethrown with the
                // channel's name and id, keeping the original as the inner exception.
                throw new Exception($"[{channel.Name} ({channel.Id})] " +
                "Could not get the owner for the camera, or it is missing.", exc);
            }
        }
    }
}
