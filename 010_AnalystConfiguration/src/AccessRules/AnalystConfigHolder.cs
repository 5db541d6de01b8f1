using System;
using System.Collections.Generic;

namespace AccessRules
{
    [Serializable]

    public class AnalystConfigHolder
    {
        public dynamic PluginSettings { get; set; }
        public dynamic ChannelSettings { get; set; }
    }
}
