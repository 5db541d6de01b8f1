using System.Collections.Generic;
using System.Threading.Tasks;
using Gardalor;
using Gardalor.Config;
using Gardalor.ClientServer;
using Gardalor.NewArchive;
using Gardalor.PluginsLicensing;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Archiving;
using Logging;
using System;
using System.Linq;

namespace ServerCore
{
    public partial class CloudServerClient
    {
        private readonly ICommonConfigReader configReader;

        public CloudServerClient(ICommonConfigReader configReader)
        {
            this.configReader = configReader;
        }

        /// <summary>
        /// The HTTP URLs of the video analytics server the channel's bindings name (its server entry in the config,
        /// in the protocol this server uses). Throws when the channel is bound to none.
        /// </summary>
        public Task<ServerUrls> GetServerUrlsAsync(SecChannel channel, AuthInfo owner)
        {
            var config = configReader.GetCommonConfig();
            var bindings = config.TryGetBindings(channel.Id);
            if (bindings == null || !bindings.IsUseRemoteVideoAnalyticsServer())
                throw new GardalorException("The channel " + channel.Id + " is bound to no video analytics server");
            return Task.FromResult(config.GetServer(bindings.VideoAnalyticsServerId).GetServerUrls(NetworkProtocolProvider.GetProtocol()));
        }

        /// <summary>
        /// The HTTP URLs of the least loaded video analytics server of the config (the fewest channels bound to it for
        /// analytics), in the protocol this server uses: the cloud mode's choice (no part has the cloud's own balancer).
        /// </summary>
        public Task<ServerUrls> GetLeastLoadedServerUrlsAsync(SecChannel channel, AuthInfo owner)
        {
            var config = configReader.GetCommonConfig();
            var server = config.Servers.Where(s => s.IsVideoAnalyticsServer())
                .OrderBy(s => config.ChannelsBindings.Values.Count(b => b.VideoAnalyticsServerId == s.Id)).FirstOrDefault();
            if (server == null)
                throw new GardalorException("The config has no video analytics server for the channel " + channel.Id);
            return Task.FromResult(server.GetServerUrls(NetworkProtocolProvider.GetProtocol()));
        }
    }
}
