using System;
using System.Collections.Generic;

namespace PluginContracts
{
    /// <summary>
    /// The host's log factory (host.Wlx54dQPvha()): one named log per name.
    /// </summary>
    public class PluginLogFactory
    {
        private readonly Dictionary<string, G66krxJEfKt2cnMCrSS6> _logs = new Dictionary<string, G66krxJEfKt2cnMCrSS6>(StringComparer.OrdinalIgnoreCase);

        public G66krxJEfKt2cnMCrSS6 Nlg572n0Abe(string name)
        {
            lock (_logs)
            {
                if (!_logs.TryGetValue(name, out var log))
                    _logs[name] = log = new G66krxJEfKt2cnMCrSS6(name);
                return log;
            }
        }
    }
}
