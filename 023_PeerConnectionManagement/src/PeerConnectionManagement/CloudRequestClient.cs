namespace PeerConnectionManagement
{
    using System;
    using System.Net;
    using System.Net.Http;
    using System.Text;
    using System.Threading;
    using System.Threading.Tasks;
    using Gardalor.Action_;
    using Gardalor.CloudIntegration;
    using Contracts;
    using CloudMergeUtilities;

    /// <summary>The cloud request executor.</summary>
    public class CloudRequestClient : ICloudApiClient, Contracts.IBackgroundWorker
    {
        /// <summary>The logger.</summary>
        private readonly Contracts.IErrorLogger logger = AppLog.GetLogger("CloudRequestExecutor");

        /// <summary>The send request async method with headers.</summary>
        /// <param name="credentials">The credentials.</param>
        /// <param name="route">The route.</param>
        /// <param name="method">The method.</param>
        /// <param name="token">The token.</param>
        /// <param name="body">The body object.</param>
        /// <returns>The <see cref="Task{T}"/>.</returns>
        public async Task<CloudResponse> SendRequest(CloudAccountCredentials credentials, string route, HttpRequestMethod method, CancellationToken token, object body = null)
        {
            var response = await this.SendHttpRequestAsync(credentials, route, method, token, body);
            // The reply body is not read here. Only the status code reaches the caller.
            return new CloudResponse(response.StatusCode);
        }

        /// <summary>Sends the request with empty credentials and deserializes the response.</summary>
        /// <param name="route">The route.</param>
        /// <param name="method">The method.</param>
        /// <param name="token">The token.</param>
        /// <param name="body">The body object.</param>
        /// <returns>The <see cref="Task{T}"/>.</returns>
        public async Task<CloudResponse<T>> SendRequest<T>(
            string route,
            HttpRequestMethod method,
            CancellationToken token,
            object body = null)
        {
            // This overload always sends the request under EmptyCredentials.
            var credentials = CloudAccountCredentials.EmptyCredentials;
            return await this.SendRequest<T>(credentials, route, method, token, body);
        }

        /// <summary>The send request async method with serialize body and headers.</summary>
        /// <param name="credentials">The credentials.</param>
        /// <param name="route">The route.</param>
        /// <param name="method">The method.</param>
        /// <param name="token">The token.</param>
        /// <param name="body">The body object.</param>
        /// <returns>The <see cref="Task{T}"/>.</returns>
        public async Task<CloudResponse<T>> SendRequest<T>(
            CloudAccountCredentials credentials,
            string route,
            HttpRequestMethod method,
            CancellationToken token,
            object body = null)
        {
            var response = await this.SendHttpRequestAsync(credentials, route, method, token, body);
            var text = string.Empty;
            // Content can be null on some replies. In that case the text stays empty rather than
            // throwing.
            if (response.Content != null)
            {
                text = await response.Content.ReadAsStringAsync();
            }

            var data = default(T);
            // Only exactly 200 is deserialized. Other success codes such as 201 or 204 leave data
            // as default(T), so callers must check the status before using it. The raw text is
            // kept for every status.
            if (response.StatusCode == HttpStatusCode.OK)
            {
                data = JsonHelper.Deserialize<T>(text);
            }

            return new CloudResponse<T>(response.StatusCode, data, text);
        }

        /// <summary>The set headers.</summary>
        /// <param name="credentials">The credentials.</param>
        /// <returns>The <see cref="RequestHeaders"/>.</returns>
        private static RequestHeaders CreateHeaders(CloudAccountCredentials credentials)
        {
            var headers = new RequestHeaders();
            // The Authorization header is added even for EmptyCredentials. In that case it is
            // built from whatever email and password those credentials hold.
            var authorization = BasicAuthHelper.BOimw596NT(credentials.UserEmail, credentials.Password);
            headers.GetHeaders().Add(HttpRequestHeader.Authorization, authorization);
            return headers;
        }

        /// <summary>The get response async.</summary>
        /// <param name="headers">The headers.</param>
        /// <param name="method">The method.</param>
        /// <param name="route">The route.</param>
        /// <param name="content">The string content.</param>
        /// <param name="token">The token.</param>
        /// <returns>The <see cref="Task"/>.</returns>
        private async Task<HttpResponseMessage> ExecuteRequestAsync(
            RequestHeaders headers,
            HttpRequestMethod method,
            string route,
            StringContent content,
            CancellationToken token)
        {
            // A method outside the four handled cases leaves this default message in place, and
            // its status is 200 OK because that is the HttpResponseMessage default.
            var response = new HttpResponseMessage();
            switch (method)
            {
                case HttpRequestMethod.Get:
                    response = await headers.GetAsync(route, token);
                    break;
                case HttpRequestMethod.Put:
                    response = await headers.PutAsync(route, content, token);
                    break;
                case HttpRequestMethod.Post:
                    response = await headers.PostAsync(route, content, token);
                    break;
                case HttpRequestMethod.Options:
                    response = await headers.OptionsAsync(route, token);
                    break;
            }

            return response;
        }

        /// <summary>The in send request async.</summary>
        /// <param name="credentials">The credentials.</param>
        /// <param name="route">The route.</param>
        /// <param name="method">The method.</param>
        /// <param name="token">The token.</param>
        /// <param name="body">The body object.</param>
        /// <returns>The <see cref="Task{T}"/>.</returns>
        private async Task<HttpResponseMessage> SendHttpRequestAsync(
            CloudAccountCredentials credentials,
            string route,
            HttpRequestMethod method,
            CancellationToken token,
            object body = null)
        {
            // Headers are built fresh for each call, so credentials never carry over between
            // requests.
            var headers = CreateHeaders(credentials);
            // Put and Post always get a body. Without a payload that body is an empty string with
            // no JSON content type. Get and Options ignore the content.
            var content = new StringContent(string.Empty);
            if (body != null)
            {
                // A non-null body is serialized to JSON as UTF-8 and sent as application/json.
                content =
                    new StringContent(
                        JsonHelper.IYdut7ZDsC(body),
                        Encoding.UTF8,
                        "application/json");
            }

            var response = new HttpResponseMessage();
            try
            {
                response = await this.ExecuteRequestAsync(headers, method, route, content, token);
            }
            catch (Exception exception)
            {
                this.logger.Error(exception, "Error during " + method.ToString() + " http-request process by route " + route + ".");
                // Any exception, cancellation included, is logged and reported as 408
                // RequestTimeout, so callers see a status code and never the exception. The
                // returned message is the fresh one created above, not a reply from the server.
                response.StatusCode = HttpStatusCode.RequestTimeout;
                return response;
            }

            return response;
        }
    }
}
