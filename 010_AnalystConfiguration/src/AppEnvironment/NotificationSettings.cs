using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    /// <summary>
    /// The monitoring addresses this server found unreachable: a blocked local URL is skipped (the
    /// external one is used) until the server restarts.
    /// </summary>
    public class NotificationSettings : INotificationSettings
    {
        private readonly HashSet<string> _blocked = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        public bool PreferExternalUrl(string localUrl) => IsUrlBlocked(localUrl);

        public bool IsUrlBlocked(string localUrl)
        {
            lock (_blocked)
                return localUrl != null && _blocked.Contains(localUrl);
        }

        public void BlockUrl(string localUrl)
        {
            lock (_blocked)
                if (localUrl != null)
                    _blocked.Add(localUrl);
        }
    }
}
