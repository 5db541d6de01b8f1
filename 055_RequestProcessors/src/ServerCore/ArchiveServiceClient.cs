using System.Collections.Generic;
using Gardalor;
using Gardalor.Config;
using Gardalor.ClientServer;
using Gardalor.NewArchive;
using Gardalor.PluginsLicensing;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Archiving;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Logging;

namespace ServerCore
{
    /// <summary>
    /// HTTP client of the server towards other HTTP services (archive service, other servers), with
    /// Basic authorization when credentials are set.
    /// </summary>
    public class ArchiveServiceClient : IDisposable
    {
        private readonly HttpClient client = new HttpClient();

        public void SetCredential(BasicAuthorizationCredentials credential)
        {
            if (credential == null || string.IsNullOrEmpty(credential.Login))
            {
                client.DefaultRequestHeaders.Authorization = null;
                return;
            }
            var token = Convert.ToBase64String(Encoding.UTF8.GetBytes(credential.Login + ":" + credential.Password));
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", token);
        }

        public HttpRequestHeaders GetHeaders() => client.DefaultRequestHeaders;

        public Task<HttpResponseMessage> GetAsync(string url, CancellationToken cancellationToken) => client.GetAsync(url, cancellationToken);

        public Task<HttpResponseMessage> PostJsonAsync(string url, HttpContent content) => client.PostAsync(url, content);

        public void Dispose() => client.Dispose();
    }
}
