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

        public ChannelNameGenerator(object channelsConfig)
        {
            ChannelsConfig = channelsConfig;
        }

        public object ChannelsConfig { get; set; }

        // <gen>
        public object AllocateNewChannelName() { throw new NotImplementedException(); }
        public void AddChannelToChannelToNameMap(object channel) { throw new NotImplementedException(); }
        // </gen>
    }
}
