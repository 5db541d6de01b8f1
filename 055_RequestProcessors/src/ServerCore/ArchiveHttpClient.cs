using System.Collections.Generic;
using Gardalor;
using Gardalor.Config;
using Gardalor.ClientServer;
using Gardalor.NewArchive;
using Gardalor.PluginsLicensing;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Archiving;
using Logging;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace ServerCore
{
    /// <summary>
    /// Sends a client's HTTP request on to another HTTP service (the archive service) and writes its answer
    /// back to the client: method, path, Authorization and body go out; status, content type and body come back.
    /// </summary>
    public partial class ArchiveHttpClient
    {
        private static readonly HttpClient httpClient = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        private readonly HttpExchange exchange;

        public ArchiveHttpClient(HttpExchange exchange)
        {
            this.exchange = exchange;
        }

        /// <summary>Forwards the request to requestPath (path and query) on the service; false when it cannot be reached.</summary>
        public async Task<bool> ForwardRequestAsync(ServerUrls serverUrls, string requestPath)
        {
            var request = exchange.GetRequest();
            var message = new HttpRequestMessage(new HttpMethod(request.GetHttpMethod()), Gardalor.Util.UrlHelper.CombineUrl(serverUrls.LocalUrl, requestPath));
            var authorization = request.GetHeaders()["Authorization"];
            if (!string.IsNullOrEmpty(authorization))
                message.Headers.TryAddWithoutValidation("Authorization", authorization);
            if (request.GetHttpMethod() != "GET" && request.GetHttpMethod() != "HEAD" && request.GetInputStream() != null)
            {
                message.Content = new StreamContent(request.GetInputStream());
                var contentType = request.GetHeaders()["Content-Type"];
                if (!string.IsNullOrEmpty(contentType))
                    message.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(contentType);
            }
            HttpResponseMessage answer;
            try
            {
                answer = await httpClient.SendAsync(message, HttpCompletionOption.ResponseHeadersRead).ConfigureAwait(false);
            }
            catch (HttpRequestException exception)
            {
                LoggerFactory.LogError(exception, "The archive service cannot be reached");
                return false;
            }
            catch (TaskCanceledException exception)
            {
                LoggerFactory.LogError(exception, "The archive service did not answer in time");
                return false;
            }
            await WriteAnswerAsync(answer).ConfigureAwait(false);
            return true;
        }

        /// <summary>Writes the answer (status, content type, body) back to the client.</summary>
        private async Task WriteAnswerAsync(HttpResponseMessage answer)
        {
            using (answer)
            {
                var response = exchange.GetResponse();
                response.StatusCode = (int)answer.StatusCode;
                response.ContentType = answer.Content.Headers.ContentType?.ToString();
                var body = await answer.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                response.ContentLength64 = body.Length;
                response.OutputStream.Write(body, 0, body.Length);
                response.Complete();
            }
        }
    }

    /// <summary>The value of an HTTP Basic Authorization header.</summary>
    public static class BasicAuthHelper
    {
        public static string CreateHeaderValue(string login, string password) =>
            "Basic " + Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(login + ":" + password));
    }
}
