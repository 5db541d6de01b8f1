using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    public interface IPlatformSettingsProvider
    {
        ServerConfigurationInfo GetCurrentServerConfig();
    }

    /// <summary>This server's own settings as the platform keeps them.</summary>
    public class ServerConfigurationInfo
    {
        /// <summary>Password hash of the super user of a new system.</summary>
        public string RootPassHash { get; set; }
    }
}
