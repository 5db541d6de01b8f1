using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    [Serializable]

    public class MultiServerConfigReader
    {
        public MultiServerConfigReader()
        {
        }

        public MultiServerConfigReader(object configHolder)
        {
            ConfigHolder = configHolder;
        }

        public object ConfigHolder { get; set; }

    }
}
