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

        public ServersConfig(dynamic videowallConfigStore)
        {
            VideowallConfigStore = videowallConfigStore;
        }

        public dynamic VideowallConfigStore { get; set; }

    }
}
