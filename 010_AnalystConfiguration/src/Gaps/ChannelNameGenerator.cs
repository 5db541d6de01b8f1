using System;
using System.Collections.Generic;

namespace Gardalor.ClientServer.Rest.Channels.JsonObjects
{
    [Serializable]

    public class ChannelNameGenerator
    {
        public ChannelNameGenerator()
        {
        }

        public ChannelNameGenerator(dynamic channelsConfig)
        {
            ChannelsConfig = channelsConfig;
        }

        public dynamic ChannelsConfig { get; set; }

        // <gen>
        public dynamic AllocateNewChannelName() { throw new NotImplementedException(); }
        public void AddChannelToChannelToNameMap(dynamic channel) { throw new NotImplementedException(); }
        // </gen>
    }
}
