using Gardalor.Config;
using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    [Serializable]

    public class AnalystSettingsFactory
    {
        // <gen>
        public dynamic GetChannelSettings(Guid pluginId, SecChannel channel) { throw new NotImplementedException(); }
        // </gen>
    }
}
