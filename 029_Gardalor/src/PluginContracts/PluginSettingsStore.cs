using System;
using System.Collections.Generic;

namespace PluginContracts
{
    /// <summary>
    /// The host's settings store for plug-ins (host.GetSettingsStore()): values by key.
    /// </summary>
    public class PluginSettingsStore
    {
        public Dictionary<string, string> Values { get; } = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
    }
}
