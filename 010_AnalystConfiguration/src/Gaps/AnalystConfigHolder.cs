using System;
using System.Collections.Generic;

namespace AccessRules
{
    [Serializable]

    public class AnalystConfigHolder
    {
        // <gen>
        public object PluginSettings { get; set; }
        public object ChannelSettings { get; set; }
        // </gen>
    }
}
