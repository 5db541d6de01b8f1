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
    }
}
