using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    [Serializable]

    public class ChannelsConfigReader
    {
        public ChannelsConfigReader()
        {
        }

        public ChannelsConfigReader(object configHolder)
        {
            ConfigHolder = configHolder;
        }

        public object ConfigHolder { get; set; }

    }
}
