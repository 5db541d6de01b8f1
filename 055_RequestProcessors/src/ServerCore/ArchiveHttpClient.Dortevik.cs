using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Gardalor.ClientServer;

namespace ServerCore
{
    /// <summary>The Dortevik API's proxy: the whole request (all headers) goes to the server that holds the camera.</summary>
    public partial class ArchiveHttpClient
    {
        private static readonly string[] hopHeaders = { "Host", "Connection", "Content-Length", "Content-Type", "Transfer-Encoding", "Keep-Alive" };

        /// <summary>Sends the request to requestPath (null: the request's own path and query) on the server; false when it cannot be reached.</summary>
        public async Task<bool> SendRequestAsync(ServerUrls serverUrls, string requestPath)
        {
            var request = exchange.GetRequest();
            var message = new HttpRequestMessage(new HttpMethod(request.GetHttpMethod()), Gardalor.Util.UrlHelper.CombineUrl(serverUrls.LocalUrl, requestPath ?? request.RawUrl));
            var headers = request.GetHeaders();
            foreach (string name in headers)
                if (Array.IndexOf(hopHeaders, name) < 0)
                    message.Headers.TryAddWithoutValidation(name, headers[name]);
            if (request.GetHttpMethod() != "GET" && request.GetHttpMethod() != "HEAD" && request.GetInputStream() != null)
            {
                message.Content = new StreamContent(request.GetInputStream());
                if (!string.IsNullOrEmpty(headers["Content-Type"]))
                    message.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(headers["Content-Type"]);
                if (!string.IsNullOrEmpty(headers["Content-Encoding"]))
                    message.Content.Headers.ContentEncoding.Add(headers["Content-Encoding"]);
            }
            HttpResponseMessage answer;
            try
            {
                answer = await httpClient.SendAsync(message, HttpCompletionOption.ResponseHeadersRead).ConfigureAwait(false);
            }
            catch (Exception exception) when (exception is HttpRequestException || exception is TaskCanceledException)
            {
                LoggerFactory.LogError(exception, "The server " + serverUrls.LocalUrl + " cannot be reached");
                return false;
            }
            await WriteAnswerAsync(answer).ConfigureAwait(false);
            return true;
        }
    }
}
