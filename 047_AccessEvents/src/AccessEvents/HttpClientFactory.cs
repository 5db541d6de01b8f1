/*
 * Builds an HttpClient whose handler keeps cookies between requests and allows TLS 1.0, 1.1, 1.2
 * and 1.3.
 */
using System.Net.Http;
using System.Net.Security;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;

namespace AccessEvents;

internal static class HttpClientFactory
{
    public static HttpClient Create()
    {
        HttpClientHandler httpClientHandler = new HttpClientHandler();
        httpClientHandler.UseCookies = true;
        // Each |= adds one protocol flag to the set the handler already holds, so the four
        // versions end up combined.
        httpClientHandler.SslProtocols |= SslProtocols.Tls;
        httpClientHandler.SslProtocols |= SslProtocols.Tls11;
        httpClientHandler.SslProtocols |= SslProtocols.Tls12;
        httpClientHandler.SslProtocols |= SslProtocols.Tls13;
        return new HttpClient(httpClientHandler);
    }
}
