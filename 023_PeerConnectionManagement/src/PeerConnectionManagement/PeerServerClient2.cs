/*
 * Gets the connection details for a peer server in two cloud calls. First the signal server
 * information is fetched for the given credentials and license. Then its server URL is used to
 * request a peer server connection. Any status other than OK in either call throws
 * CloudRequestException, so the method returns only the data from two successful responses.
 */
namespace PeerConnectionManagement
{
    using System;
    using System.Threading.Tasks;
    using CloudMergeUtilities;
    using Contracts;
    using Gardalor.CloudIntegration;
    using Gardalor.CloudIntegration.DataTransferObjects;

    class PeerServerClient2 : IPeerServerClientBase, IBackgroundWorker
    {
        private readonly IPeerServerInfoProvider _peerCloudClientHandler;
        private readonly CloudAuthClient _cloudClientHandler;

        public PeerServerClient2(IPeerServerInfoProvider peerCloudClientHandler,
            CloudAuthClient cloudClientHandler)
        {
            _peerCloudClientHandler = peerCloudClientHandler;
            _cloudClientHandler = cloudClientHandler;
        }

        public async Task<PeerServerConnectionInfoForClient> RequestPeerServerConnection(CloudAccountCredentials cloudAccountCredentials,
            Guid licenseId, PeerClientConnectionInfo peerClientConnectionInfo)
        {
            var signalServerResponse =
                await _cloudClientHandler.GetServerSignalInformationAsync(cloudAccountCredentials, licenseId);
            if (signalServerResponse.Status != System.Net.HttpStatusCode.OK)
            {
                throw new CloudRequestException(
                    $"Error during get signal server information. Status code: {signalServerResponse.Status}");
            }

            // Data is read only after the OK check above.
            var serverUrl = signalServerResponse.Data.ServerUrl;

            // The same credentials and license ID are sent again, this time to the URL the signal
            // server returned.
            var peerServerConnectionInfoResponse = await _peerCloudClientHandler.RequestServerConnectionAsync(serverUrl,
                cloudAccountCredentials, licenseId, peerClientConnectionInfo);

            if (peerServerConnectionInfoResponse.Status != System.Net.HttpStatusCode.OK)
            {
                throw new CloudRequestException(
                    $"Error during get server connection information. Status code: {peerServerConnectionInfoResponse.Status}");
            }

            return peerServerConnectionInfoResponse.Data;
        }
    }
}
