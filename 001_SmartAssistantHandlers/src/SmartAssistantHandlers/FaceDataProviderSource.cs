/*
 * Creates and caches the face API client for one server chosen from the session's configuration.
 * The server is the configured single server if it has a qualifying channel, or else the server of
 * the first qualifying channel in the configuration. When the session raises Disconnected, the
 * client is rebuilt from the configuration as it is then.
 */
using Gardalor.Config;
using System;
using System.Linq;
using Gardalor.ConfigProviding;
using Gardalor.Network;
using MessengerBotIntegration.Exceptions;
using Gardalor;
using Gardalor.ClientServer;
using EventAttachments;
using MessengerBotCommon;

namespace SmartAssistantHandlers
{
    class FaceDataProviderSource : IPersonApiProvider, IBotComponent
    {
        private readonly IBotSession config;
        private readonly ISingleServerConfigReader singleServerConfigReader;
        private IPersonGroupApi? faceManager;

        public FaceDataProviderSource(IBotSession c, ISingleServerConfigReader g)
        {
            config = c;
            singleServerConfigReader = g;
            // The handler stays subscribed for the life of the session.
            config.Disconnected += UpdateConfigHandler;
        }

        /// <summary>
        /// The client is built lazily on first call. If no server qualifies,
        /// FaceChannelsNotFoundException reaches the caller and nothing is cached, so the next call
        /// tries again.
        /// </summary>
        public IPersonGroupApi GetPersonApi()
        {
            if (faceManager != null)
                return faceManager;

            var serverUrli = CreateServerUrls();

            faceManager = new FaceApiClient(serverUrli);
            return faceManager;
        }
        /// <summary>
        /// On failure the error is reported and faceManager keeps its earlier client, or stays null
        /// so GetPersonApi retries.
        /// </summary>
        private void UpdateConfigHandler()
        {
            try
            {
                var serverUrls = CreateServerUrls();
                faceManager = new FaceApiClient(serverUrls);
            }
            catch (Exception e)
            {
                ErrorReporter.HandleException(e, "Error updating FaceDataProvider");
            }
        }

        private ServerUrls CreateServerUrls()
        {
            var serverGuid = singleServerConfigReader.TryGetServerId();
            var config = this.config.GetConfig();
            // A server counts as present only if it has at least one qualifying channel; its mere
            // presence in the configuration is not enough.
            if (IsServerExist(config, serverGuid))
            {
                var server = config.GetServer(serverGuid);
                return server.GetServerUrls(NetworkProtocol.Tcp);
            }

            // When several channels qualify, their order in SecChannels decides which server is
            // used.
            var secChannel = config.ChannelsConfig.SecChannels.FirstOrDefault(x => IsPhotoinspectorAvailableAtChannel(x));
            if (secChannel == null)
            {
                throw new FaceChannelsNotFoundException("There are no cameras in the current configuration with the recognition of individuals. (7E21F711-88C2-47F8-9737-995E11F78755)");
            }
            else
            {
                var serverFromChannel = config.GetServerByChannel(secChannel.Id);
                return serverFromChannel.GetServerUrls(NetworkProtocol.Tcp);
            }
        }

        private bool IsServerExist(CommonConfig config, Guid serverId)
        {
            var serverChannels = config.GetServerChannels(serverId);
            return serverChannels.Any(x => IsPhotoinspectorAvailableAtChannel(x));
        }

        /// <summary>
        /// A channel qualifies when it is enabled and has either of the two analyst ids attached.
        /// </summary>
        private bool IsPhotoinspectorAvailableAtChannel(SecChannel secChannel1)
        {
            return (secChannel1.IsAttachedAnalyst("74C3C7B3-21CC-440D-9AE4-8A041EADC240") ||
                                   secChannel1.IsAttachedAnalyst("F5F3730A-715B-402D-A660-EAAE2832A613")) &&
                                   !secChannel1.IsDisabled;
        }
    }
}
