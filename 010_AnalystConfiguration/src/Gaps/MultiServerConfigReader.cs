using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    [Serializable]

    public class MultiServerConfigReader : AnalystConfiguration.IMultiServerConfigReader
    {
        public MultiServerConfigReader()
        {
        }

        public MultiServerConfigReader(dynamic configHolder)
        {
            ConfigHolder = configHolder;
        }

        public dynamic ConfigHolder { get; set; }

    }
}
