/*
 * Builds an HttpClient that asks for JSON responses and connects only when the server certificate
 * passes TLS validation without errors.
 */
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Security;
using System.Security.Authentication;

namespace BioStar.Rest.Models
{
    internal static class HttpClientFactory
    {
        public static HttpClient Create()
        {
            var handler = new HttpClientHandler()
            {
                ServerCertificateCustomValidationCallback = (sender, cert, chain, sslPolicyErrors) => sslPolicyErrors == SslPolicyErrors.None,
            };
            // Each OR adds one protocol flag, so TLS 1.0 through 1.3 may all be negotiated.
            handler.SslProtocols |= SslProtocols.Tls;
            handler.SslProtocols |= SslProtocols.Tls11;
            handler.SslProtocols |= SslProtocols.Tls12;
            handler.SslProtocols |= SslProtocols.Tls13;

            var httpClient = new HttpClient(handler);
            var mediaType = new MediaTypeWithQualityHeaderValue("application/json");
            // The Accept header goes on every request this client sends.
            httpClient.DefaultRequestHeaders.Accept.Add(mediaType);
            return httpClient;
        }
    }
}
