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

        public CommonConfigHolder(object videowallConfigStore)
        {
            VideowallConfigStore = videowallConfigStore;
        }

        public object VideowallConfigStore { get; set; }

    }
}
