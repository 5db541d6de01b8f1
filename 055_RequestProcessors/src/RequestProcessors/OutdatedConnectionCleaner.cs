/*
 * Tracks when each user's connection on each client id expires, and reports expired pairs to
 * subscribers from a background loop. RenameConnection refreshes a pair's deadline and starts the
 * loop on its first call. The loop wakes every 60 seconds, collects and removes expired pairs
 * under the lock, then raises the event outside it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Gardalor.ClientServer.RemoteClientControl;
using Gardalor.Util.TaskUtility;

namespace RequestProcessors
{
    internal class OutdatedConnectionCleaner : IRemoteConnectionEvents
    {
        /// <summary>
        /// Maps client id to user name to UTC expiry time. Inner dictionaries stay in place after
        /// their last user is removed.
        /// </summary>
        private readonly Dictionary<Guid, Dictionary<string, DateTime>> _ports =
            new Dictionary<Guid, Dictionary<string, DateTime>>();

        private readonly object _lock = new object();
        /// <summary>
        /// Set once on the first RenameConnection and never cleared, so at most one cleanup loop
        /// runs per instance.
        /// </summary>
        private bool taskIsWork;
        private event Action<List<RemoteConnectionInfo>> OnClientDeleted;

        public void SubscribeConnectionsChanged(Action<List<RemoteConnectionInfo>> listener)
        {
            OnClientDeleted += listener;
        }

        public void UnsubscribeConnectionsChanged(Action<List<RemoteConnectionInfo>> listener)
        {
            OnClientDeleted -= listener;
        }

        public void RenameConnection(Guid clientId, string userName)
        {
            lock (_lock)
            {
                if (!taskIsWork)
                {
                    taskIsWork = true;
                    TaskLauncher.LaunchTask(TaskUtil, "Exception during task execution");
                }

                if (!_ports.ContainsKey(clientId))
                {
                    _ports[clientId] = new Dictionary<string, DateTime>();
                }

                // Sets the deadline six minutes from now. An entry touched at t=0 and never
                // refreshed is dropped by the first pass after t=6 min, so within about 7 minutes.
                _ports[clientId][userName] = DateTime.UtcNow.AddMilliseconds(360_000);
            }
        }

        private async Task TaskUtil()
        {
            while (true)
            {
                await Task.Delay(60_000);

                try
                {
                    var deletedClients = new List<RemoteConnectionInfo>();

                    lock (_lock)
                    {
                        foreach (var (clientId, userNameExpirationTime) in _ports)
                        {
                            var outdatedClients = userNameExpirationTime
                                .Where(userNameExpirationTime => userNameExpirationTime.Value < DateTime.UtcNow)
                                .Select(userNameExpirationTime =>
                                            new RemoteConnectionInfo(clientId, userNameExpirationTime.Key))
                                .ToList();
                            deletedClients.AddRange(outdatedClients);
                        }

                        // When nothing has expired, continue releases the lock and skips the
                        // event, going straight back to the delay.
                        if (!deletedClients.Any())
                        {
                            continue;
                        }

                        foreach (var client in deletedClients)
                        {
                            _ports[client.ClientId].Remove(client.UserName);
                        }
                    }

                    // Raised after the lock is released, so a listener can call RenameConnection
                    // without blocking on _lock.
                    OnClientDeleted?.Invoke(deletedClients);
                }
                catch (Exception ex)
                {
                    // Failures are logged and the loop keeps running. Removals already made under
                    // the lock are not undone.
                    ServerCore.LoggerFactory.LogError(ex,
                                                        "Error deleting outdated client connections");
                }
            }
        }
    }
}
