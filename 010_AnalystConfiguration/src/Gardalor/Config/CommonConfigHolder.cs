using System;
using System.Collections.Generic;

namespace Gardalor.Config
{
    [Serializable]

    public class CommonConfigHolder
    {
        public CommonConfigHolder()
        {
        }

        public CommonConfigHolder(dynamic videowallConfigStore)
        {
            VideowallConfigStore = videowallConfigStore;
        }

        public dynamic VideowallConfigStore { get; set; }

    }
}
