using Gardalor.Config;
using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    [Serializable]

    public class AnalystSettingsFactory
    {
        public dynamic GetChannelSettings(Guid pluginId, SecChannel channel) { throw new NotImplementedException(); }
    }
}
