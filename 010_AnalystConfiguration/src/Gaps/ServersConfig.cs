using System;
using System.Collections.Generic;

namespace Gardalor.ConfigProviding
{
    [Serializable]

    public class ServersConfig
    {
        public ServersConfig()
        {
        }

        public ServersConfig(object videowallConfigStore)
        {
            VideowallConfigStore = videowallConfigStore;
        }

        public object VideowallConfigStore { get; set; }

    }
}
