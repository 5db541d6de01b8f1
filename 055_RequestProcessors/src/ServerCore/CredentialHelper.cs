using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Gardalor;
using Gardalor.ClientServer;
using Logging;

namespace ServerCore
{
    /// <summary>
    /// Requests to another server on behalf of a user: its credentials as Basic authorization, and the
    /// server's local URL tried before its external one.
    /// </summary>
    public static class CredentialHelper
    {
        public static void SetCredentials(ArchiveServiceClient client, AuthInfo authInfo)
        {
            client.SetCredential(authInfo == null ? null : new BasicAuthorizationCredentials { Login = authInfo.UserName, Password = authInfo.Password });
        }

        public static void SetAuthInfo(ArchiveServiceClient client, AuthInfo authInfo) => SetCredentials(client, authInfo);

        /// <summary>GET on the local URL, then on the external one; the first successful answer.</summary>
        public static async Task<HttpResponseMessage> SendRequestToAnotherServer(ArchiveServiceClient client, ServerUrls urls, CancellationToken cancellationToken)
        {
            Exception last = null;
            foreach (var url in new[] { urls.LocalUrl, urls.ExternalUrl })
            {
                if (string.IsNullOrEmpty(url))
                    continue;
                try
                {
                    var response = await client.GetAsync(url, cancellationToken).ConfigureAwait(false);
                    if (response.IsSuccessStatusCode)
                        return response;
                    last = new HttpRequestException(url + ": " + (int)response.StatusCode + " " + response.ReasonPhrase);
                }
                catch (HttpRequestException ex)
                {
                    last = ex;
                }
            }
            throw last ?? new HttpRequestException("The server has no URL.");
        }

        public static async Task<string> GetStringAsync(ArchiveServiceClient client, ServerUrls urls, CancellationToken cancellationToken)
        {
            var response = await SendRequestToAnotherServer(client, urls, cancellationToken).ConfigureAwait(false);
            return await response.Content.ReadAsStringAsync().ConfigureAwait(false);
        }
    }
}
