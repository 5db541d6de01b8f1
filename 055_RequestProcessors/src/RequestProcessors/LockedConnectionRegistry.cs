/*
 * Serializes access to a remote-client repository that it creates itself as a
 * ClientConnectionRegistry. Each public method holds one shared lock for its whole body and
 * forwards to that repository. CanAccess adds a per-user connection limit on top of the
 * repository's lookup by user name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor.ClientServer.RemoteClientControl;
using Gardalor.Config;
using Gardalor.ConfigProviding;
using Gardalor.DataStructures;

namespace RequestProcessors
{
    internal class
        LockedConnectionRegistry : IRemoteConnectionRegistry,
                                            Logging.IAnalyticsLifecycle
    {
        private readonly IRemoteClientRepository _clientRepository;
        /// <summary>
        /// All four public methods share this one lock, so the lookup in CanAccess and the
        /// repository call that follows it cannot be split by another thread.
        /// </summary>
        private readonly object _lock = new object();

        public LockedConnectionRegistry()
        {
            _clientRepository = new ClientConnectionRegistry();
        }
        
        public void RemoveConnection(Guid currentServerId)
        {
            lock (_lock)
            {
                _clientRepository.RemoveAllConnections(currentServerId);
            }
        }

        /// <summary>
        /// Passes each entry's user name and client id, with the given server id, to the
        /// repository's RegisterConnection one at a time, all under the lock.
        /// </summary>
        public void RemoveConnections(List<RemoteConnectionInfo> deletedClients, Guid currentServerId)
        {
            lock (_lock)
            {
                foreach (var remoteClientConnection in deletedClients)
                {
                    _clientRepository.RegisterConnection(remoteClientConnection.UserName, remoteClientConnection.ClientId,
                                                currentServerId);
                }
            }
        }

        public bool CanAccess(User user, Guid clientId, Guid currentServerId)
        {
            lock (_lock)
            {
                var res = _clientRepository.FindIdsByName(user.Name);

                if (res.Contains(clientId))
                {
                    _clientRepository.IsConnectionOwned(user.Name, clientId, currentServerId);
                    return true;
                }

                // Reached only for a client id the user does not already hold. With a limit of 3
                // and ids {A, B, C} on record, a fourth id D is refused, while A was already
                // accepted by the check above.
                if (res.Count >= user.Group.LimitOfClientConnectionsPerUser)
                {
                    return false;
                }

                _clientRepository.IsConnectionOwned(user.Name, clientId, currentServerId);
                return true;
            }
        }

        public void AddConnections(Guid clientId, List<RemoteConnectionInfo> connectionInfos)
        {
            lock (_lock)
            {
                _clientRepository.AddConnections(clientId, connectionInfos);
            }
        }
    }
}
