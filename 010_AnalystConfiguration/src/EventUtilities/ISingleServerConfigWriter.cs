using Gardalor.ConfigProviding;
using System;
using System.Collections.Generic;

namespace EventUtilities
{
    public interface ISingleServerConfigWriter
    {
        Guid GetServerId();
        void SaveConfig(SingleServerConfig config);
        void UpdateSingleServerConfigStorageServerUrl(SingleServerConfig localSingleServerConfig);
    }
}
