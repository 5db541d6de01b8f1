/*
 * Asks the cloud API for a peer server's connection info for a client by posting the client's
 * connection info to a per-server endpoint; the injected ICloudApiClient does all the HTTP work.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Gardalor.Action_;
using Gardalor.CloudIntegration;
using Gardalor.CloudIntegration.DataTransferObjects;
using Contracts;

namespace PeerConnectionManagement
{
    public class PeerServerClient : IPeerServerInfoProvider, IBackgroundWorker
    {
        private readonly ICloudApiClient api;


        public PeerServerClient(ICloudApiClient api)
        {
            this.api = api;
        }

        public async Task<CloudResponse<PeerServerConnectionInfoForClient>> RequestServerConnectionAsync(string url, CloudAccountCredentials credential, Guid serverGuid, PeerClientConnectionInfo clientInfo)
        {
            // Example: url X and server guid G give X/api/v1/server/G/externalAddress; a url
            // ending in a slash would yield a double slash.
            var requestUrl = string.Format("{0}/api/v1/server/{1}/externalAddress", url, serverGuid);
            // CancellationToken.None means the request cannot be cancelled; clientInfo goes as the
            // request body.
            return await api.SendRequest<PeerServerConnectionInfoForClient>(credential, requestUrl, HttpRequestMethod.Post, CancellationToken.None, clientInfo);
        }
    }
}
