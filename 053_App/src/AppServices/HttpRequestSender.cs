using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Gardalor;
using Gardalor.ClientServer;

namespace AppServices
{
    /// <summary>
    /// Sends one HTTP request to a server: to its local URL, and to its external URL when the
    /// local one cannot be reached. Credentials go as Basic authorisation; with proxy info the
    /// request goes to the proxy server's URLs with the same path.
    /// </summary>
    public class HttpRequestSender
    {
        private static readonly HttpClient Client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        private AuthInfo _authInfo;
        private ServerUrls _proxyServerUrls;

        public HttpRequestSender WithAuthInfo(AuthInfo authInfo)
        {
            _authInfo = authInfo;
            return this;
        }

        public HttpRequestSender WithProxyInfo(ServerUrls proxyServerUrls)
        {
            _proxyServerUrls = proxyServerUrls;
            return this;
        }

        public Task<HttpResponseMessage> GetRequest(ServerUrls serverUrls) => Send(HttpMethod.Get, serverUrls, null);

        public Task<HttpResponseMessage> PostRequest(ServerUrls serverUrls, HttpContent content) => Send(HttpMethod.Post, serverUrls, content);

        public Task<HttpResponseMessage> PutRequest(ServerUrls serverUrls, HttpContent content) => Send(HttpMethod.Put, serverUrls, content);

        public Task<HttpResponseMessage> DeleteRequest(ServerUrls serverUrls, HttpContent content) => Send(HttpMethod.Delete, serverUrls, content);

        private async Task<HttpResponseMessage> Send(HttpMethod method, ServerUrls serverUrls, HttpContent content)
        {
            HttpRequestException lastError = null;
            // The body is read once: a request that failed to reach the local URL disposes its content.
            byte[] body = content == null ? null : await content.ReadAsByteArrayAsync().ConfigureAwait(false);
            foreach (string url in GetUrls(serverUrls))
            {
                var request = new HttpRequestMessage(method, url);
                if (body != null)
                {
                    request.Content = new ByteArrayContent(body);
                    request.Content.Headers.ContentType = content.Headers.ContentType;
                }
                if (_authInfo != null)
                {
                    string credentials = Convert.ToBase64String(Encoding.UTF8.GetBytes(_authInfo.UserName + ":" + _authInfo.Password));
                    request.Headers.Authorization = new AuthenticationHeaderValue("Basic", credentials);
                }
                try
                {
                    return await Client.SendAsync(request).ConfigureAwait(false);
                }
                catch (HttpRequestException e)
                {
                    lastError = e;
                }
            }
            throw lastError ?? new HttpRequestException("The server has no URL.");
        }

        private IEnumerable<string> GetUrls(ServerUrls serverUrls)
        {
            foreach (string url in new[] { serverUrls.LocalUrl, serverUrls.ExternalUrl })
            {
                if (string.IsNullOrEmpty(url))
                    continue;
                yield return _proxyServerUrls == null ? url : ToProxyUrl(url);
            }
        }

        private string ToProxyUrl(string url)
        {
            var target = new Uri(url);
            string proxyBase = string.IsNullOrEmpty(_proxyServerUrls.LocalUrl) ? _proxyServerUrls.ExternalUrl : _proxyServerUrls.LocalUrl;
            return proxyBase.TrimEnd('/') + target.PathAndQuery;
        }
    }

    /// <summary>The client's JSON form of its data objects (Newtonsoft.Json).</summary>
    public static class JsonSerializer
    {
        public static string SerializeObject(object value) => Newtonsoft.Json.JsonConvert.SerializeObject(value);

        public static T DeserializeObject<T>(string json) => Newtonsoft.Json.JsonConvert.DeserializeObject<T>(json);
    }
}
