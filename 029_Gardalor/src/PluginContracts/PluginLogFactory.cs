using System;
using System.Collections.Generic;

namespace PluginContracts
{
    /// <summary>
    /// The host's log factory (host.GetLogFactory()): one named log per name.
    /// </summary>
    public class PluginLogFactory
    {
        private readonly Dictionary<string, PluginNamedLog> _logs = new Dictionary<string, PluginNamedLog>(StringComparer.OrdinalIgnoreCase);

        public PluginNamedLog GetLog(string name)
        {
            lock (_logs)
            {
                if (!_logs.TryGetValue(name, out var log))
                    _logs[name] = log = new PluginNamedLog(name);
                return log;
            }
        }
    }
}
