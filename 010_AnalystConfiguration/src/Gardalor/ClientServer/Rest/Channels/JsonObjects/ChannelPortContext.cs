using Gardalor.Config;
using System;
using System.Collections.Generic;

namespace Gardalor.ClientServer.Rest.Channels.JsonObjects
{
    [Serializable]

    public class ChannelPortContext
    {
        public ChannelPortContext()
        {
        }

        public ChannelPortContext(SecChannel config)
        {
            Config = config;
        }

        public SecChannel Config { get; set; }

    }
}
