/*
 * Static shortcuts that build a WebRequest through HttpRequestFactory, from CgiRequestOptions or
 * from connection parameters plus a query. They pass it to an IWebRequestClient and return its
 * text, bytes or stream. The HTTP verb depends on the method: the ByUrl readers use GET,
 * GetTextWithBody and GetStreamFromOptions use PUT, and the remaining text senders use POST.
 * Whether a failure throws or yields null is decided by the client passed in.
 */
using System.IO;
using System.Net;
using Gardalor.RealTimeFrameProviding;

namespace Mp4Boxes
{
    public static class CgiRequests
    {
        public static string GetTextByUrl(IWebRequestClient client, ConnectionParameters connectionParameters, string query)
        {
            var webRequest = HttpRequestFactory.CreateGetRequest(new CgiRequestOptions(connectionParameters, query));
            return PerformAssuredRequest(client, webRequest, null);
        }

        public static byte[] GetBytesByUrl(IWebRequestClient client, ConnectionParameters connectionParameters, string query)
        {
            var webRequest = HttpRequestFactory.CreateGetRequest(new CgiRequestOptions(connectionParameters, query));
            return fPerformAssuredRequest(client, webRequest, null);
        }

        /// <summary>
        /// Despite the name, the body goes out in a PUT request built by CreatePutRequest.
        /// </summary>
        public static string GetTextWithBody(IWebRequestClient client, CgiRequestOptions requestOptions, RequestBody requestBody)
        {
            var webRequest = HttpRequestFactory.CreatePutRequest(requestOptions);
            return PerformAssuredRequest(client, webRequest, requestBody);
        }

        /// <summary>
        /// Derives the options from the connection parameters and query, then sends the body by
        /// POST through GetTextFromOptions.
        /// </summary>
        public static string GetTextFromParams(IWebRequestClient client, ConnectionParameters connectionParameters, string query,
            RequestBody requestBody)
        {
            var requestOptions = new CgiRequestOptions(connectionParameters, query);
            return GetTextFromOptions(client, requestOptions, requestBody);
        }

        public static string GetTextFromOptions(IWebRequestClient client, CgiRequestOptions requestOptions, RequestBody requestBody)
        {
            var webRequest = HttpRequestFactory.CreatePostRequest(requestOptions);
            return PerformAssuredRequest(client, webRequest, requestBody);
        }

        /// <summary>
        /// The text is wrapped in a RequestBody and sent by POST.
        /// </summary>
        public static string PostTextByUrl(IWebRequestClient client, ConnectionParameters connectionParameters, string query,
            string text)
        {
            var requestOptions = new CgiRequestOptions(connectionParameters, query);
            var requestBody = new RequestBody(text);
            var webRequest = HttpRequestFactory.CreatePostRequest(requestOptions);
            return PerformAssuredRequest(client, webRequest, requestBody);
        }

        /// <summary>
        /// Uses PUT like GetTextWithBody but returns the open response stream, which the caller
        /// must close.
        /// </summary>
        public static Stream GetStreamFromOptions(IWebRequestClient client, CgiRequestOptions requestOptions, RequestBody requestBody)
        {
            var webRequest = HttpRequestFactory.CreatePutRequest(requestOptions);
            return PerformAssuredRequestStream(client, webRequest, requestBody);
        }

        /// <summary>
        /// Headers and cookies are passed as null, so nothing is collected from the response.
        /// </summary>
        private static string PerformAssuredRequest(IWebRequestClient client, WebRequest webRequest,
            RequestBody requestBody)
        {
            return client.GetString(webRequest, requestBody, null, null);
        }

        private static byte[] fPerformAssuredRequest(IWebRequestClient client, WebRequest webRequest,
            RequestBody requestBody)
        {
            return client.GetBytes(webRequest, requestBody, null, null);
        }

        private static Stream PerformAssuredRequestStream(IWebRequestClient client, WebRequest webRequest,
            RequestBody requestBody)
        {
            return client.GetStream(webRequest, requestBody, null, null);
        }
    }
}
