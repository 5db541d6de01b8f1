/*
 * Wraps the cloud system REST calls. Each method builds a URL from the CloudUrl of cc plus a
 * versioned path. It then hands the credentials, HTTP verb, cancellation token and any body to the
 * injected client and returns that client's response as is. The class holds no state beyond its
 * two injected dependencies. Methods without a token parameter pass CancellationToken.None, so
 * their requests cannot be cancelled by the caller.
 */
using Gardalor.Action_;
using Gardalor.CloudIntegration;
using Gardalor.CloudIntegration.DataTransferObjects;
using CloudMergeUtilities;
using Contracts;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace PeerConnectionManagement
{
    class CloudSystemClient : CloudAuthClient, IBackgroundWorker
    {
        /// <summary>
        /// Performs every request; the methods here only build URLs and pick verbs.
        /// </summary>
        private readonly ICloudApiClient client;
        /// <summary>
        /// Its CloudUrl is read on each call rather than captured once in the constructor.
        /// </summary>
        private readonly ApiEndpointProvider cc;

        public CloudSystemClient(ICloudApiClient apiClient, ApiEndpointProvider endpointProvider)
        {
            client = apiClient;
            this.cc = endpointProvider;
        }   

        /// <summary>
        /// Unlike the token-less overload below, which uses GET, this overload issues a POST to the
        /// same path.
        /// </summary>
        public async Task<CloudResponse<SystemInformation>> GetSystemInformationAsync(CloudAccountCredentials credentials, CancellationToken cancellationToken)
        {
            var url = this.cc.CloudUrl + "/api/v1/system";
            return await this.client.SendRequest< SystemInformation>(credentials, url, HttpRequestMethod.Post, cancellationToken);
        }


        public async Task<CloudResponse<SystemInformation>> GetSystemInformationAsync(CloudAccountCredentials credentials)
        {
            var url = this.cc.CloudUrl + "/api/v1/system";
            return await this.client.SendRequest< SystemInformation>(credentials, url, HttpRequestMethod.Get, CancellationToken.None);
        }

        public async Task<CloudResponse> DeleteSystemAsync(CloudAccountCredentials credentials, int systemId, CancellationToken cancellationToken)
        {
            // For example, systemId 42 gives {CloudUrl}/api/v1/system/42.
            var url = $"{this.cc.CloudUrl}/api/v1/system/{systemId}";
            return await this.client.SendRequest(credentials, url, HttpRequestMethod.Delete,cancellationToken);
        }

        public async Task<CloudResponse<SignalServerInformation>> GetSystemServerSignalInformationAsync(CloudAccountCredentials credentials, int systemId, Guid serverId)
        {
            // Interpolation formats the Guid in its default hyphenated form inside the path.
            var url = $"{this.cc.CloudUrl}/api/v1/system/{systemId}/server/{serverId}/signalserver";
            return await this.client.SendRequest<SignalServerInformation>(credentials, url, HttpRequestMethod.Post, CancellationToken.None);
        }
 

        public async Task<CloudResponse<SignalServerInformation>> GetServerSignalInformationAsync(CloudAccountCredentials credentials, Guid serverId)
        {
            // Same signalserver lookup, but without a system id segment, and sent as GET rather
            // than POST.
            var url = $"{this.cc.CloudUrl}/api/v1/system/server/{serverId}/signalserver";
            return await this.client.SendRequest<SignalServerInformation>(credentials, url, HttpRequestMethod.Get, CancellationToken.None);
        }


        public async Task<CloudResponse> UpdateSystemServersAsync(CloudAccountCredentials credentials, SystemInformation systemInformation)
        {
            var url = this.cc.CloudUrl + "/api/v1/system/servers";
            // systemInformation goes as the request body, passed after the token.
            return await this.client.SendRequest(credentials, url, HttpRequestMethod.Put,CancellationToken.None, systemInformation);
        }

        public async Task<CloudResponse<CloudUserConnectionInformation>> GetConnectionInformationAsync(CloudAccountCredentials credentials)
        {
            var url = this.cc.CloudUrl + "/api/v1/connection";
            return await this.client.SendRequest<CloudUserConnectionInformation>(credentials, url, HttpRequestMethod.Get, CancellationToken.None);
        }
    }   
}
