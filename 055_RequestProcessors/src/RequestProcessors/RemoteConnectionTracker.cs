/*
 * Keeps, per client id, the users connected through that client along with their address and
 * client type, and publishes authorization events when web clients connect or change state.
 * RegisterClient and TrackUserConnection refresh each pair's expiry in an
 * OutdatedConnectionCleaner created here. When the cleaner reports expired pairs, OnClientDeleted
 * drops them from the map, calls RegisterConnection on the repository and forwards the batch to
 * this class's listeners. The map has its own lock, and only OnClientDeleted calls the repository
 * while holding it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Gardalor.ApplicationTypes;
using Gardalor.ClientServer;
using Gardalor.ClientServer.RemoteClientControl;
using Gardalor.Config;
using Gardalor.ConfigProviding;
using Gardalor.DataStructures;
using Gardalor.RealTimeFrameProviding;
using ClientType = Logging.ClientType;
using UserInitiator = Gardalor.RealTimeFrameProviding.UserInitiator;

namespace RequestProcessors
{
    
    internal partial class
        RemoteConnectionTracker : ServerCore.ConnectionRegistry,
                                                     Logging.IAnalyticsLifecycle
    {
        private readonly ISingleServerConfigReader _singleServerConfigReader;
        private readonly IRemoteClientRepository _clientRepository;
        /// <summary>
        /// Maps client id to one entry per user name. AddUserContinue never adds a second entry for
        /// the same name, and OnClientDeleted removes a key once its list is empty.
        /// </summary>
        private readonly Dictionary<Guid, List<RemoteConnectionInfo>> _remoteConnectionClientsIds = new Dictionary<Guid, List<RemoteConnectionInfo>>();
        private readonly IRemoteConnectionEvents _remoteClientsStatusDeleteTask;
        private readonly ServerCore.IEventPublisher _realTimeFrameProvider;
        private readonly object _remoteConnectionClientsIdsLock = new object();

        public RemoteConnectionTracker(ISingleServerConfigReader singleServerConfigReader, ServerCore.IEventPublisher realTimeFrameProvider)
        {
            _singleServerConfigReader = singleServerConfigReader;
            _clientRepository = new ClientConnectionRegistry();
            _remoteClientsStatusDeleteTask = new OutdatedConnectionCleaner();
            _realTimeFrameProvider = realTimeFrameProvider;
            
            // OnClientDeleted is invoked from the cleaner's background loop, so it can run at the
            // same time as registration calls.
            _remoteClientsStatusDeleteTask.SubscribeConnectionsChanged(OnClientDeleted);
        }
        
        private event Action<List<RemoteConnectionInfo>> OnUserConnectionDeleteds;

        public void AddConnectionsChangedListener(Action<List<RemoteConnectionInfo>> listener)
        {
            OnUserConnectionDeleteds += listener;
        }

        public void RemoveConnectionsChangedListener(Action<List<RemoteConnectionInfo>> listener)
        {
            OnUserConnectionDeleteds -= listener;
        }
        
        /// <summary>
        /// Reads the repository directly, without taking the map lock.
        /// </summary>
        public List<Guid> GetClientIdsForUser(string userName)
        {
            return _clientRepository.FindIdsByName(userName);
        }
        
        public void RegisterClient(ServerCore.ClientConnectionRequest redirectRequest, Gardalor.Config.User user)
        {
            var singleServerId = _singleServerConfigReader.TryGetServerId();
            var previousClientId = redirectRequest.ClientId;
            var userName = user.Name;
            // When IsConnectionOwned returns true for this user, client id and server id, an
            // authorization event is published before the entry is recorded.
            if (_clientRepository.IsConnectionOwned(userName, previousClientId, singleServerId)) DownLaunchAuthEventRequest(redirectRequest, user.Id);
            _clientRepository.IsConnectionOwned(userName, previousClientId, singleServerId);

            // Refreshes the six-minute expiry in the cleaner. Without later refreshes, the pair is
            // reported as deleted.
            _remoteClientsStatusDeleteTask.RenameConnection(previousClientId, userName);
            AddUserContinue(redirectRequest, previousClientId, user);
        }
        
        /// <summary>
        /// Refreshes the expiry only and leaves the map and events untouched, so a pair first seen
        /// here has no map entry for OnClientDeleted to remove.
        /// </summary>
        public void TrackUserConnection(Guid clientId, string userName)
        {
            _remoteClientsStatusDeleteTask.RenameConnection(clientId, userName);
        }

        /// <summary>
        /// Builds a new flattened list under the lock, so callers can iterate it while other
        /// threads change the map.
        /// </summary>
        public List<RemoteConnectionInfo> GetAllConnections()
        {
            lock (_remoteConnectionClientsIdsLock)
            {
                return _remoteConnectionClientsIds
                       .SelectMany(kvp => kvp.Value).ToList();
            }
        }
        
        /// <summary>
        /// Passes the names with this server's id to the repository's UpdateNames. The per-client
        /// map is left as it is.
        /// </summary>
        public void RemoveUserConnections(List<string> userNames)
        {
            var thisServerId = _singleServerConfigReader.TryGetServerId();
            _clientRepository.UpdateNames(userNames, thisServerId);
        }

        /// <summary>
        /// Holds the map lock throughout. It adds the user's entry first, and the two checks and
        /// the rewrite below all read that same list.
        /// </summary>
        private void AddUserContinue(ServerCore.ClientConnectionRequest redirectRequest, Guid clientIdFormClient, Gardalor.Config.User user)
        {
            var clientType = redirectRequest.ClientType;
            lock (_remoteConnectionClientsIdsLock)
            {
                if (!_remoteConnectionClientsIds.ContainsKey(clientIdFormClient))
                {
                    _remoteConnectionClientsIds[clientIdFormClient] = new List<RemoteConnectionInfo>();
                }

                var userName = user.Name;
                // True when no entry for this user name exists yet. Either way the list is
                // non-empty afterwards, so the checkers below compare against its first entry
                // rather than taking their empty-list branch.
                var IsThisUserInRedirectRequest = (_remoteConnectionClientsIds[clientIdFormClient]
                                        .All(info => info.UserName != userName));
                if (IsThisUserInRedirectRequest)
                {
                    var newConnection = new RemoteConnectionInfo(redirectRequest.IpAddress, 
                        clientIdFormClient, 
                        userName, clientType)
                    {
                        DisplayName = user.DisplayName
                    };
                    _remoteConnectionClientsIds[clientIdFormClient].Add(newConnection);
                }
                var ClientLeftFromConnectedOnes = ClientLeftFromConnectedOnesChecker(clientIdFormClient, redirectRequest);
                var ClientEntersFromDisconectedInThisServer = ClientEntersFromDisconectedInThisServerChecker(clientIdFormClient, redirectRequest);

                // Either change rebuilds every entry for this client with the request's display
                // address and client type.
                if (ClientLeftFromConnectedOnes || ClientEntersFromDisconectedInThisServer)
                {
                    SendCameraEventsByClientIdContinue(clientIdFormClient, redirectRequest);
                }

                // When a ConsoleWeb client on record is replaced by another type, such as CoreWeb
                // in the request, an authorization event is also published.
                if (ClientEntersFromDisconectedInThisServer)
                {
                    DownLaunchAuthEventRequest(redirectRequest, user.Id);
                }
            }
        }

        private void OnClientDeleted(List<RemoteConnectionInfo> deletedClients)
        {
            var thisServerId = _singleServerConfigReader.TryGetServerId();
            lock (_remoteConnectionClientsIdsLock)
            {
                foreach (var info in deletedClients)
                {
                    var userName = info.UserName;
                    var clientId = info.ClientId;
                    if (!_remoteConnectionClientsIds.ContainsKey(clientId))
                    {
                        continue;
                    }
                    
                    // Matches by user name only. A pair whose client id or user entry is already
                    // gone is skipped without error.
                    var item = _remoteConnectionClientsIds[clientId].FirstOrDefault(info => info.UserName == userName);
                    if (item == null)
                    {
                        continue;
                    }

                    _remoteConnectionClientsIds[clientId].Remove(item);
                    _clientRepository.RegisterConnection(userName, clientId, thisServerId);
                    if (_remoteConnectionClientsIds[clientId].Count == 0)
                    {
                        _remoteConnectionClientsIds.Remove(clientId);
                    }
                }
            }

            // Forwards the whole batch outside the lock, including pairs that were not found in
            // the map.
            OnUserConnectionDeleteds?.Invoke(deletedClients);
        }

        /// <summary>
        /// Called only with the map lock held. It replaces the list with new entries that keep each
        /// user name but take the display address and client type from the request.
        /// </summary>
        private void SendCameraEventsByClientIdContinue(Guid clientId, ServerCore.ClientConnectionRequest redirectRequest)
        {
            if (!_remoteConnectionClientsIds.ContainsKey(clientId) || !_remoteConnectionClientsIds[clientId].Any())
            {
                return;
            }

            var connectedClients = _remoteConnectionClientsIds[clientId];

            var displayAdress = ServerCore.NetworkAddressHelper.BuildDisplayAddress(redirectRequest.IpAddress, redirectRequest.HostName);
            var clientType = redirectRequest.ClientType;
            var newConnectionList = connectedClients
                    .Select(info => new RemoteConnectionInfo(displayAdress, clientId,
                                                        info.UserName, clientType)).ToList();
            _remoteConnectionClientsIds[clientId] = newConnectionList;
        }

        /// <summary>
        /// Only the first entry is consulted, and an absent or empty list counts as a client
        /// entering.
        /// </summary>
        private bool ClientEntersFromDisconectedInThisServerChecker(Guid clientId, ServerCore.ClientConnectionRequest redirectRequest)
        {
            if (!_remoteConnectionClientsIds.ContainsKey(clientId) || !_remoteConnectionClientsIds[clientId].Any())
            {
                return true;
            }

            var clientType = _remoteConnectionClientsIds[clientId].First().ClientType;
            return clientType == ClientType.ConsoleWeb && redirectRequest.ClientType != ClientType.ConsoleWeb;
        }

        private bool ClientLeftFromConnectedOnesChecker(Guid clientId, ServerCore.ClientConnectionRequest redirectRequest)
        {
            if (!_remoteConnectionClientsIds.ContainsKey(clientId) || !_remoteConnectionClientsIds[clientId].Any())
            {
                return true;
            }

            var firstConnectionInfo = _remoteConnectionClientsIds[clientId].First();
            var displayAddress =
                ServerCore.NetworkAddressHelper.BuildDisplayAddress(redirectRequest.IpAddress, redirectRequest.HostName);
            
            // True when the client type is unchanged but the stored address differs, for example a
            // CoreWeb client on record at one address reconnecting from another.
            return firstConnectionInfo.ClientType == redirectRequest.ClientType &&
                   !firstConnectionInfo.IpAddress.Equals(displayAddress);
        }

        private void DownLaunchAuthEventRequest(ServerCore.ClientConnectionRequest redirectRequest,
            Guid userId)
        {
            // Only CoreWeb and ConsoleWeb requests publish an event; every other client type
            // returns here.
            if (!(redirectRequest.ClientType == ClientType.CoreWeb || redirectRequest.ClientType == ClientType.ConsoleWeb))
            {
                return;
            }
            
            // The initiator carries the user id, the raw request IP and the client type as text.
            // Its other fields are empty strings and zero.
            var initiator = new UserInitiator(userId,
                                          redirectRequest.IpAddress,
                                          string.Empty,
                                          0,
                                          string.Empty,
                                          ErrorMessages.EnumConverter.ConvertToString(redirectRequest.ClientType));

            // Wrapped as a system-category authorization event and handed to the publisher passed
            // into the constructor.
            var newEvent = CoreEvent.CreateSystemEvent(new AuthorizationEvent(), initiator,
                                          EventCategories.System);
            _realTimeFrameProvider.AddEvent(newEvent);
        }
    }
}
