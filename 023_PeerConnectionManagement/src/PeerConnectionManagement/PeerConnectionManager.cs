namespace PeerConnectionManagement
{
    using System.Threading.Tasks;

    using Gardalor.Config;
    using Gardalor.CloudIntegration.PeerToPeer;
    using Gardalor.CloudIntegration.DataTransferObjects;
    using System.Net;
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Linq;
    using Gardalor.ClientServer;
    using Gardalor.ClientServer.ClientLib;
    using CloudMergeUtilities;
    using Contracts;

    /// <summary>
    /// Manages peer connections and the servers started for them.
    /// </summary>
    internal class PeerConnectionManager : PeerConnection, IBackgroundWorker
    {
        /// <summary>
        /// Peer connector.
        /// </summary>
        private readonly IPeerConnector peerInitializer;

        /// <summary>
        /// Message handler.
        /// </summary>
        private IPeerMessageHandler integrator;

        /// <summary>
        /// Authorizator.
        /// </summary>
        private readonly IAuthorizator authorizator;

        /// <summary>
        /// Worker factory.
        /// </summary>
        private readonly PeerWorkerFactory workerFactory;

        /// <summary>
        /// Transport settings.
        /// </summary>
        private readonly PeerTransportSettings transportSettings;

        /// <summary>
        /// Session store.
        /// </summary>
        private readonly PeerSessionStore sessionStore = new PeerSessionStore();

        /// <summary>
        /// Retry policy.
        /// </summary>
        private readonly RetryPolicy retryPolicy = new RetryPolicy(true, 0);

        /// <summary>
        /// Peer Servers.
        /// </summary>
        private readonly ConcurrentDictionary<IPeer, List<IPeerWorker>> peerServers = new ConcurrentDictionary<IPeer, List<IPeerWorker>>();

        /// <summary>
        /// Initializes a new instance of the <see cref="PeerConnectionManager" /> class.
        /// </summary>
        /// <param name="peerInitializerP">The peer connector.</param>
        /// <param name="authorizatorP">The authorizator.</param>
        /// <param name="workerFactoryP">The worker factory.</param>
        /// <param name="transportSettingsP">The transport settings.</param>
        public PeerConnectionManager(IPeerConnector peerInitializerP, IAuthorizator authorizatorP, PeerWorkerFactory workerFactoryP, PeerTransportSettings transportSettingsP)
        {
            this.peerInitializer = peerInitializerP;
            this.authorizator = authorizatorP;
            this.workerFactory = workerFactoryP;
            this.transportSettings = transportSettingsP;
        }

        #region Public methods
        /// <summary>
        /// Sets the message handler.
        /// </summary>
        /// <param name="integratorP">The message handler.</param>
        public void SetMessageSink(IPeerMessageHandler integratorP)
        {
            this.integrator = integratorP;
        }

        /// <summary>
        /// Initializes the peer connection.
        /// </summary>
        /// <param name="clientInternalEndPoint">The client internal IP end point.</param>
        /// <param name="clientExternalEndPoint">The client external IP end point.</param>
        /// <param name="encryptionInfo">The encryption info.</param>
        /// <param name="delay">Server connection delay.</param>
        public async Task<IPeer> ConnectAsync(IPEndPoint clientInternalEndPoint, IPEndPoint clientExternalEndPoint, EncryptionInfo encryptionInfo, ServerConnectionDelayInfo delay)
        {
            if (this.peerServers.Keys.Any(existingPeer => existingPeer.GetRemoteEndPoint().Equals(clientInternalEndPoint) ||
                                                          existingPeer.GetRemoteEndPoint().Equals(clientExternalEndPoint)))
            {
                throw new PeerConnectionException("Peer with same client end point exist:" +
                                                  $"clientInternalEndPoint={clientInternalEndPoint}," +
                                                  $"clientExternalEndPoint={clientExternalEndPoint}");
            }

            var peer = await this.peerInitializer.PunchNatAsync(clientInternalEndPoint, clientExternalEndPoint, encryptionInfo, delay);

            peer.SubscribeMessageReceived(this.OnMessageReceived);
            peer.SubscribePeerClosed(OnPeerDisconnected);
            return peer;
        }

        /// <summary>
        /// Stops all net workers with specified close status.
        /// </summary>
        /// <param name="closeStatusP">Close state.</param>
        public void CloseAllPeers(PeerCloseStatusCode closeStatusP)
        {
            foreach(var peerKey in this.peerServers.Keys)
            {
                ClosePeer(peerKey, closeStatusP);
            }
        }
        #endregion

        #region Private methods
        private void OnPeerDisconnected(object sender, PeerClosedEventArgs args)
        {
            if (!(sender is IPeer peer))
            {
                FeatureFlags.PeerToPeer.Error("OnPeerDisconnected cast sender to IPeer failed");
                return;
            }

            ClosePeer(peer, args.Code);
        }

        /// <summary>
        /// Closes peer with servers, signal server and p2p.
        /// </summary>
        /// <param name="peer">The peer.</param>
        private void ClosePeer(IPeer peer, PeerCloseStatusCode code)
        {
            if(!this.peerServers.TryGetValue(peer, out var servers))
            {
                return;
            }

            peer.Disconnect(code);
            this.peerServers.TryRemove(peer, out var removedServers);
            foreach (var server in removedServers)
            {
                try
                {
                    PeerWorkerHost.Actors.Remove(server);
                    server.Stopped -= this.OnServerStopped;
                }
                catch (Exception e)
                {
                    FeatureFlags.PeerToPeer.Error(e, "Stopping of network worker completed with error");
                }
            }

            peer.UnsubscribeMessageReceived(OnMessageReceived);
            peer.UnsubscribePeerClosed(this.OnPeerDisconnected);
        }

        /// <summary>
        /// Handles the MessageReceived event of the peer.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="MessageReceivedEventArgs" /> instance containing the event data.</param>
        private void OnMessageReceived(object sender, MessageReceivedEventArgs e)
        {
            //only instant requests can start new peer server 
            if (!(sender is IPeer peer))
            {
                FeatureFlags.PeerToPeer.Error("OnMessageReceived cast sender to IPeer failed");
                return;
            }

            var message = e.Message;
            if (!(message is InitializeRequestPeerMessage requestMessage))
            {
                return;
            }

            requestMessage.PeerRequestData.RemoteEndPoint = peer.GetRemoteEndPoint();
            var source = new PeerChannelStream(
                NetworkConfigs.CreateMemoryStore(16777216L, 524288),
                peer, message.ChannelId, message.RequestId)
            {
                ReadTimeout = 60000
            };
            var controllableStream = new PeerChannelSink(peer, message.ChannelId, message.RequestId);
            var readOnlyStream = new PeerStreamReader(source, requestMessage.PeerRequestData);
            var messageChannel = new PeerMessageChannel(controllableStream);

            var httpFacility = new PeerChannelConnection(readOnlyStream, messageChannel, NetworkType.PeerToPeer);
            var server = PeerWorkerHost.Actors.Initialize("PeerServer", httpFacility, this.integrator, this.sessionStore,
                this.authorizator, this.retryPolicy, this.workerFactory, this.transportSettings, string.Empty);
            this.peerServers.GetOrAdd(peer, key => new List<IPeerWorker>()).Add(server);
            server.Stopped += this.OnServerStopped;
        }

        /// <summary>
        /// Handles the Stopped event of the server.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs" /> instance containing the event data.</param>
        private void OnServerStopped(object sender, EventArgs e)
        {
            if (!(sender is IPeerWorker server))
            {
                return;
            }

            foreach (var peer in this.peerServers.Keys)
            {
                var servers = this.peerServers[peer];
                if (servers.Contains(server))
                {
                    servers.Remove(server);
                    break;
                }
            }

            server.Stopped -= this.OnServerStopped;
        }
        #endregion
    }
}
