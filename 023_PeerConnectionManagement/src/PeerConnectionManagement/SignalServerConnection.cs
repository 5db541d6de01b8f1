/*
 * Keeps a WebSocket session with a signal server through which clients ask this machine to create
 * peers. StartSessionAsync gets the signal server URL from the auth client, opens the socket and
 * wires close and data callbacks; StopSessionAsync closes and disposes it, so it must come after
 * StartSessionAsync. Each incoming message is handled on a launched task: it is parsed into a
 * SignalServerRequest, PeerConnection connects to the client's endpoints, and a
 * SignalServerResponse with the resulting endpoints goes back under the same request id. A socket
 * close does nothing, closes all peers, or raises Disconnected, depending on its status.
 */
using System;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Gardalor.ClientServer.WebSockets;
using Gardalor.CloudIntegration;
using Gardalor.CloudIntegration.DataTransferObjects;
using Gardalor.CloudIntegration.PeerToPeer;
using Gardalor.Util;
using CloudIntegration.PeerToPeer.SignalServerIntegration.Dto;
using CloudIntegration.PeerToPeer.SignalServerIntegration.Exceptions;
using CloudMergeUtilities;
using Contracts;

namespace PeerConnectionManagement
{
    internal class SignalServerConnection : IPeerSessionControl, IBackgroundWorker
    {
        /// <summary>
        /// Raised when the socket closes with any status other than ProtocolError or PeersDisabled.
        /// </summary>
        public event Action Disconnected;

        private readonly CloudAuthClient authClient;
        private readonly PeerConnection peerConnection;

        /// <summary>
        /// Null until StartSessionAsync creates it; StopSessionAsync uses it without a null check,
        /// so it must not be called first.
        /// </summary>
        private WebSocketClient signalServerClient;

        public SignalServerConnection(CloudAuthClient authClient, PeerConnection peerConnection)
        {
            this.authClient = authClient;
            this.peerConnection = peerConnection;
        }

        public async Task StartSessionAsync(CloudAccountCredentials credentials, int serverOption, Guid serverId)
        {
            var serverResult = await authClient.GetSystemServerSignalInformationAsync(credentials, serverOption, serverId);
            // Any status other than OK aborts the start before a socket is created.
            if (serverResult.Status != HttpStatusCode.OK)
                throw new SignalServerConnectionException("Error during receive signal server url. " +
                                                          $"Status code: {serverResult.Status}");

            // Example: ServerUrl X and serverId G give X/videoServerWs?ServerId=G, so the server
            // id travels in the query string.
            var signalServerAddress = $"{serverResult.Data.ServerUrl}/videoServerWs?ServerId={serverId}";
            // The account email and password are passed to the WebSocket client along with the
            // address.
            signalServerClient = new WebSocketClient(signalServerAddress, credentials.UserEmail, credentials.Password, 10);
            // Registered before OpenConnection, so both callbacks are in place as soon as the
            // socket is open.
            signalServerClient.AddOnCloseListener(OnSignalServerWebSocketClosed);
            signalServerClient.SetDataReceiver(OnSignalServerMessage);

            try
            {
                await signalServerClient.OpenConnection();
            }
            catch (ClientWebSocketUnsupportedException e)
            {
                // This catch precedes the general one, so a platform without client WebSockets is
                // reported with its OS version instead of the address.
                throw new SignalServerConnectionException(
                    $"Client webSockets unsupported on OS version: {Environment.OSVersion.Version}", e);
            }
            catch (Exception e)
            {
                // Every other failure is wrapped with the address; the client stays assigned, so
                // StopSessionAsync can still dispose it.
                throw new SignalServerConnectionException(
                    $"Error during connect to signal server with address {signalServerAddress}", e);
            }
        }

        private void OnSignalServerWebSocketClosed(WebSocketCloseStatusExtension closeStatus)
        {
            FeatureFlags.PeerToPeer.Info(
                $"SignalServerConnection closed with close status {closeStatus.ToString()}");

            // Example: PeersDisabled closes every peer and returns; an ordinary close falls
            // through to Disconnected.
            switch (closeStatus)
            {
                // A protocol error ends handling silently: no peers are closed and Disconnected is
                // not raised.
                case WebSocketCloseStatusExtension.ProtocolError:
                    return;
                // The server disabled peers, so all peers are closed with the matching status and
                // Disconnected is not raised.
                case WebSocketCloseStatusExtension.PeersDisabled:
                    peerConnection.CloseAllPeers(PeerCloseStatusCode.PeersDisabled);
                    return;
            }

            // Reached for every other close status; the null-conditional call does nothing when no
            // handler is subscribed.
            Disconnected?.Invoke();
        }

        public async Task StopSessionAsync()
        {
            try
            {
                // A failed close is rethrown wrapped, and the finally block disposes the client
                // either way.
                await signalServerClient.CloseConnection();
            }
            catch (Exception e)
            {
                throw new SignalServerConnectionException("Error during disconnect from signal server with address",
                                                          e);
            }
            finally
            {
                signalServerClient.Dispose();
            }
        }

        /// <summary>
        /// Handles one request end to end; any exception here, from JSON parsing, a missing field,
        /// ConnectAsync or SendData, goes to the task launched by OnSignalServerMessage.
        /// </summary>
        private async Task OnSignalServerRequestReceive(byte[] data)
        {
            var readMessage = Encoding.UTF8.GetString(data);
            FeatureFlags.PeerToPeer.FullInfoUp("Received request for create peer from client");
            var serverRequest = Newtonsoft.Json.JsonConvert.DeserializeObject<SignalServerRequest>(readMessage);
            var peerClientInfoForServer = serverRequest.InfoForServer;
            var peerClientInfo = peerClientInfoForServer.ClientConnectionInfo;
            // Both addresses are turned into endpoints first and passed to ConnectAsync in
            // internal, then external order.
            var clientInternalAddress = peerClientInfo.ClientInternalAddress.GetEndPoint();
            var clientExternalAddress = peerClientInfo.ClientExternalAddress.GetEndPoint();
            FeatureFlags.PeerToPeer.FullInfoUp(
                $"Start create Peer for client {clientExternalAddress} {clientInternalAddress}");
            // The client's encryption info and connection delay info are passed to PeerConnection
            // as received.
            var createResult = await peerConnection.ConnectAsync(
                clientInternalAddress,
                clientExternalAddress,
                peerClientInfoForServer.EncryptionInfo,
                peerClientInfo.ServerConnectionDelayInfo);
            FeatureFlags.PeerToPeer.FullInfoUp($"Peer created {createResult.GetRemoteEndPoint()} {createResult.GetLocalEndPoint()}");

            // The request id is echoed so the reply pairs with its request; the peer's remote
            // endpoint is reported as the server's external address and its local endpoint as the
            // internal one.
            var response = new SignalServerResponse()
            {
                RequestId = serverRequest.RequestId,
                ServerInfo = new PeerServerConnectionInfo()
                {
                    ServerExternalAddress = new AddressInfo(createResult.GetRemoteEndPoint()),
                    ServerInternalAddress = new AddressInfo(createResult.GetLocalEndPoint())
                }
            };
            FeatureFlags.PeerToPeer.FullInfoUp(
                $"Send response for client with server info {createResult.GetRemoteEndPoint()} {createResult.GetLocalEndPoint()}");
            // Serialized with Newtonsoft.Json, the same library used to parse the request.
            var serializedResponse = Newtonsoft.Json.JsonConvert.SerializeObject(response);
            await signalServerClient.SendData(serializedResponse);
        }

        private void OnSignalServerMessage(byte[] obj)
        {
            // The request is handed to a launched task instead of being awaited, so the receive
            // callback returns without waiting for the peer connection.
            Gardalor.Util.TaskUtility.TaskLauncher.LaunchTask(() => OnSignalServerRequestReceive(obj)
                ,"Exception during task execution");
        }
    }
}
