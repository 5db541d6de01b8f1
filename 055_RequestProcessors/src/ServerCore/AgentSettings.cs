using System;
using System.Collections.Concurrent;

namespace ServerCore
{
    /// <summary>
    /// Shared by the connections to other services: a local URL that once failed and was replaced by the
    /// external one is remembered, so later connections go external at once; UrlChanged tells the
    /// connections when that happens.
    /// </summary>
    public class AgentSettings
    {
        private readonly ConcurrentDictionary<string, bool> externalOnly = new ConcurrentDictionary<string, bool>(StringComparer.OrdinalIgnoreCase);

        public event Action<string> UrlChanged;

        public bool ShouldUseExternalUrl(string localUrl) => localUrl != null && externalOnly.ContainsKey(localUrl);

        public void InvokeOnExternalUrlUsed(string localUrl)
        {
            if (localUrl == null)
                return;
            externalOnly[localUrl] = true;
            UrlChanged?.Invoke(localUrl);
        }
    }
}
