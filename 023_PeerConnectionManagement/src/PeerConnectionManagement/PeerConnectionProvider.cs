/*
 * Creates and caches one encrypted UDP peer connection per server id, picked from the main cloud
 * server or from a configured secondary server that matches the requested URL. GetOrCreatePeer
 * resolves the id and lets the dictionary run creation under a lock. Creation does NAT traversal,
 * asks the peer server for connection and encryption details, and starts connecting. It then waits
 * until the connected or closed event sets the shared reset event. If that wait times out or ends
 * with the peer gone, creation is retried once with a delayed server connection. The closed
 * handler removes the peer so that a later call builds a fresh one.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Gardalor.ClientServer.ClientLib;
using Gardalor.CloudIntegration;
using Gardalor.CloudIntegration.DataTransferObjects;
using Gardalor.CloudIntegration.PeerToPeer;
using Gardalor.Config;
using Gardalor.Util;
using Gardalor.Util.TaskUtility;
using CloudMergeUtilities;
using Contracts;
using LiteNetLib;
using LiteNetLib.Layers;

namespace PeerConnectionManagement
{
    internal class PeerConnectionProvider : IPeerConnectionProvider, IBackgroundWorker
    {
        private readonly IConnectionAcceptor _natTraversalProvider;
        private readonly IPeerServerClientBase _peerServerClient;
        private readonly IMultiServerConfigReader _multiServerConfigReader;
        private readonly ICriticalConfigChangeHandler _criticalConfigChangeHandler;
        private readonly IConnectionInfoHolder _cloudConnectionController;
        private readonly IBufferPool _bufferPool;
        private SystemServerConnectionInformation _cloudMainServerConnectionInformation;
        /// <summary>
        /// Keyed by server id; a peer is stored here before its connection finishes, and it is
        /// removed again when it closes.
        /// </summary>
        private readonly ConcurrentDictionary<Guid, IPeer> _peers = new ConcurrentDictionary<Guid, IPeer>();
        /// <summary>
        /// Starts unset and is reset at the start of each creation attempt. It is set by a
        /// connected event, by the target peer closing, or by the attempt's own failure.
        /// </summary>
        private readonly ManualResetEvent _peerCreateLock = new ManualResetEvent(false);
        private readonly object _peerCreateSync = new object();
        /// <summary>
        /// Server id of the creation in progress, so the close handler wakes the waiter only for
        /// that peer.
        /// </summary>
        private Guid _clientId = Guid.Empty;

        public PeerConnectionProvider(
            IConnectionAcceptor natTraversalProvider,
            IPeerServerClientBase peerServerClient,
            IMultiServerConfigReader multiServerConfigReader,
            ICriticalConfigChangeHandler criticalConfigChangeHandler,
            IConnectionInfoHolder cloudConnectionController)
        {
            _natTraversalProvider = natTraversalProvider;
            _peerServerClient = peerServerClient;
            _multiServerConfigReader = multiServerConfigReader;
            _criticalConfigChangeHandler = criticalConfigChangeHandler;
            _cloudConnectionController = cloudConnectionController;

            // One buffer pool is shared by every message codec this provider creates.
            _bufferPool = NetworkConfigs.CreateBufferPool(16777216L, 524288);
        }

        public IPeer GetOrCreatePeer(CloudAccountCredentials credentials, string srvUrl)
        {
            // One creation at a time: _clientId and _peerCreateLock belong to the peer being created.
            var updateGuidFunc = new Func<Guid, IPeer>(guid => { lock (_peerCreateSync) return TaskLauncher.RunTaskSynchronously(() => CreatePeerConnection(credentials, guid)); });

            var serverGuid = CreateServerGuid(srvUrl);
            return _peers.GetOrAdd(serverGuid, updateGuidFunc);
        }

        private Guid CreateServerGuid(string srvUrl)
        {
            // The main server info is fetched once, on first use, and reused by later calls.
            if (_cloudMainServerConnectionInformation == null)
            {
                var cloudConnectionInformation = _cloudConnectionController.GetConnectionInfo();
                _cloudMainServerConnectionInformation = cloudConnectionInformation.MainServerConnectionInformation;
            }

            if (!_multiServerConfigReader.ConfigExists)
            {
                return _cloudMainServerConnectionInformation.SystemServerInformation.ServerGuid;
            }

            // With a multi-server config, a URL that matches no secondary server falls back to the
            // main server id.
            var secServer = FindMatchingSecServer(srvUrl);
            if (secServer != null) return secServer.Id;

            return _cloudMainServerConnectionInformation.SystemServerInformation.ServerGuid;
        }

        private async Task<IPeer> CreatePeerConnection(CloudAccountCredentials credentials,
            Guid serverIdIntegrationGuid)
        {
            IPeer result;

            try
            {
                result = await CreatePeerConnection(credentials, serverIdIntegrationGuid, useDelay: false);

            }
            catch (ServerConnectionInfoFailedException)
            {
                result = await CreatePeerConnection(credentials, serverIdIntegrationGuid, useDelay: true);
            }

            return result;
        }

        private async Task<IPeer> CreatePeerConnection(CloudAccountCredentials credentials,
            Guid serverIdIntegrationGuid, bool useDelay)
        {
            _clientId = serverIdIntegrationGuid;
            _peerCreateLock.Reset();

            try
            {
                // The peer is stored before the wait so that OnPeerDisconnected can find it and
                // remove it.
                _peers[serverIdIntegrationGuid] = await CreateClientPeer(credentials, serverIdIntegrationGuid, useDelay);
            }
            catch (CloudRequestException ex)
            {
                // Setting the event here leaves it signalled for the next attempt, which resets it
                // first.
                _peerCreateLock.Set();
                FeatureFlags.PeerToPeer.Error(ex, "Error during create client peer");
                throw;
            }
            catch (Exception ex)
            {
                _peerCreateLock.Set();
                FeatureFlags.PeerToPeer.Error(ex, "Error during create client peer");
                throw new PeerConnectionException("Fail create peer connection. See exception", ex);
            }

            // The attempt waits up to 30 000 ms for a connected or closed event, and cancellation
            // counts as not signalled.
            var cts = new CancellationTokenSource(30000);
            bool isSet;
            try
            {
                isSet = await _peerCreateLock.WaitOneAsync(cts.Token);
            }
            catch (TaskCanceledException)
            {
                isSet = false;
            }

            // Both a set event and a still-present entry are required. A close removes the entry
            // and sets the event, so a peer that closed during the wait ends up in the timeout
            // exception below.
            if (isSet && _peers.ContainsKey(serverIdIntegrationGuid))
            {
                return _peers[serverIdIntegrationGuid];
            }

            var timeoutException = new ServerConnectionInfoFailedException("Fail create peer by timeout");
            FeatureFlags.PeerToPeer.Error(timeoutException, "Error during create client peer");
            throw timeoutException;
        }

        private async Task<IPeer> CreateClientPeer(CloudAccountCredentials credentials, Guid serverId, bool useDelay)
        {
            var listener = new EventBasedNetListener();
            var udpClient = new NetManager(listener);
            udpClient.Start();

            var natClient = await _natTraversalProvider.AcceptAsync(udpClient.Socket);

            // A NAT result without a proxy endpoint ends the attempt before anything is requested
            // from the peer server.
            if (!natClient.UseProxy)
            {
                throw new PunchFailedException($"Failed punch nat for serverId={serverId}");
            }

            var requestProvider = new ChannelPool(2000);

            // Only the retry asks for the server connection to be delayed, by 3000 ms; the first
            // attempt sends 0.
            var serverConnectionDelayToPeer = new ServerConnectionDelayInfo()
            {
                IsNeedDelayServerConnection = useDelay,
                DelayServerConnectionMs = useDelay ? 3000 : 0
            };

            var peerClientConnectionInfo = new PeerClientConnectionInfo
            {
                ClientExternalAddress = new AddressInfo(natClient.ProxyEndPoint),
                ClientInternalAddress = new AddressInfo(natClient.FallbackEndPoint),
                ServerConnectionDelayInfo = serverConnectionDelayToPeer
            };

            var peerInfo = await _peerServerClient
                .RequestPeerServerConnection(credentials, serverId, peerClientConnectionInfo);

            var encryptionInfo = peerInfo.EncryptionInfo;
            // The key and salt come from the peer server's reply, so they can only be set after
            // that request returns.
            udpClient.ExtraPacketLayer = new XorEncryptLayer(encryptionInfo.Key);

            var messageCodec = new KeyedMessageCodec(_bufferPool, encryptionInfo.EncryptionSalt);

            var peerConnection = new LitePeerConnection(
                udpClient, listener, requestProvider, messageCodec,
                natClient.FallbackEndPoint, natClient.ProxyEndPoint);

            var serverConnectionInfo = peerInfo.ServerConnectionInfo;
            var serverExternalEndPoint = serverConnectionInfo.ServerExternalAddress.GetEndPoint();
            var serverInternalEndPoint = serverConnectionInfo.ServerInternalAddress.GetEndPoint();

            // The handlers are subscribed before ConnectToPeer, so a connect or close that happens
            // right away still reaches this provider.
            peerConnection.SubscribePeerClosed(OnPeerDisconnected);
            peerConnection.SubscribePeerConnected(OnPeerPeectionChanged);
            peerConnection.ConnectToPeer(serverInternalEndPoint, serverExternalEndPoint);

            return peerConnection;
        }

        private SecServer FindMatchingSecServer(string srvUrl)
        {
            var uri = new Uri(srvUrl);
            var host = uri.Host;
            var port = uri.Port;

            // The first server with a matching host and port wins. The host is compared as an
            // exact string with server.Ip.
            foreach (var server in _multiServerConfigReader.Servers)
            {
                var isHostMatch = server.Ip == host;
                var isPortMatch = server.Port == port || server.SslPort == port;
                if (isHostMatch && isPortMatch)
                {
                    return server;
                }
            }

            return null;
        }

        private void OnPeerDisconnected(object obj, PeerClosedEventArgs args)
        {
            try
            {
                var connection = (IPeer)obj;
                // First throws when the peer is no longer stored, and the catch below logs that.
                var kv = _peers.First(kvi => kvi.Value.Equals(connection));
                var serverGuid = kv.Key;
                _peers.TryRemove(serverGuid, out var removedConnection);

                removedConnection.UnsubscribePeerClosed(OnPeerDisconnected);
                removedConnection.UnsubscribePeerConnected(OnPeerPeectionChanged);

                // A close whose status is Failed also triggers the critical config change
                // handling.
                if (args.GetClosureInitiator() == PeerCloseStatusCode.Failed)
                {
                    _criticalConfigChangeHandler.HandleCriticalConfigChange();
                }

                // Closes of other peers must not release the wait of an unrelated creation.
                if (_clientId != serverGuid) return;
                _peerCreateLock.Set();
            }
            catch (Exception ex)
            {
                FeatureFlags.PeerToPeer.Error(ex, "Error on ProcessPeerDisconnect");
            }
        }

        private void OnPeerPeectionChanged(object sender, EventArgs e)
        {
            // A connected event wakes the pending creation, which then finds its peer still stored
            // and returns it.
            _peerCreateLock.Set();
        }
    }
}
