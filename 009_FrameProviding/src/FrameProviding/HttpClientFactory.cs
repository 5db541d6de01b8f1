/*
 * Builds a new HttpClient that asks for JSON responses. Each call creates its own handler and
 * client, which the caller then owns.
 */
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Security;
using System.Security.Authentication;

namespace FrameProviding
{
    public static class HttpClientFactory
    {
        public static HttpClient CreateHttpClient()
        {
            // The callback accepts a server certificate only when validation reported no SSL
            // policy errors.
            var httpClientHandler = new HttpClientHandler
            {
                ServerCertificateCustomValidationCallback = (sender, cert, chain, sslPolicyErrors) => sslPolicyErrors == SslPolicyErrors.None,
            };
            // Each line ORs in one protocol, so the handler's starting value is kept and TLS 1.0,
            // 1.1, 1.2 and 1.3 are added.
            httpClientHandler.SslProtocols |= SslProtocols.Tls;
            httpClientHandler.SslProtocols |= SslProtocols.Tls11;
            httpClientHandler.SslProtocols |= SslProtocols.Tls12;
            httpClientHandler.SslProtocols |= SslProtocols.Tls13;

            var httpClient = new HttpClient(httpClientHandler);
            var accept = new MediaTypeWithQualityHeaderValue("application/json");
            httpClient.DefaultRequestHeaders.Accept.Add(accept);

            return httpClient;
        }
    }
}
