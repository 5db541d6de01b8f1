using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Net;
using System.Text;
using Newtonsoft.Json;

namespace ServerCore
{
    /// <summary>Writes whole HTTP answers: a text with its status, or an error as JSON.</summary>
    public static class HttpResponseHelper
    {
        public static void WriteResponse(ResponseWrapper response, HttpStatusCode statusCode, string text)
        {
            var data = Encoding.UTF8.GetBytes(text ?? string.Empty);
            response.StatusCode = (int)statusCode;
            response.ContentType = "text/plain; charset=utf-8";
            response.ContentLength64 = data.Length;
            response.OutputStream.Write(data, 0, data.Length);
            response.Complete();
        }

        /// <summary>
        /// Forwards the request to the address (its path and its parameters, as the processor left them) and
        /// writes the answer back: status, content type and body as they come.
        /// </summary>
        public static void WriteResponse(HttpExchange exchange, HttpClient client, string address, int timeoutMs, CancellationToken cancellation)
        {
            var request = exchange.Request;
            var query = string.Join("&", request.GetParameters().Select(p => Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value ?? "")));
            var target = address.TrimEnd('/') + new Uri(request.UriToString()).AbsolutePath + (query.Length > 0 ? "?" + query : "");
            var message = new HttpRequestMessage(new HttpMethod(request.HttpMethod), target);
            if (request.HttpMethod != "GET" && request.HttpMethod != "HEAD")
                message.Content = new StreamContent(request.InputStream);
            using (var timeout = CancellationTokenSource.CreateLinkedTokenSource(cancellation))
            {
                timeout.CancelAfter(timeoutMs);
                HttpResponseMessage answer;
                try
                {
                    answer = client.SendAsync(message, HttpCompletionOption.ResponseHeadersRead, timeout.Token).GetAwaiter().GetResult();
                }
                catch (HttpRequestException exception)
                {
                    throw new WebException(exception.InnerException?.Message ?? exception.Message, exception);
                }
                catch (OperationCanceledException exception)
                {
                    throw new WebException("The forwarded request timed out", exception, WebExceptionStatus.Timeout, null);
                }
                using (answer)
                {
                    var response = exchange.Response;
                    response.StatusCode = (int)answer.StatusCode;
                    response.ContentType = answer.Content.Headers.ContentType?.ToString();
                    if (answer.Content.Headers.ContentLength.HasValue)
                        response.ContentLength64 = answer.Content.Headers.ContentLength.Value;
                    else
                        response.SendChunked = true;
                    answer.Content.ReadAsStreamAsync().GetAwaiter().GetResult().CopyTo(response.OutputStream);
                    response.Complete();
                }
            }
        }

        /// <summary>
        /// Writes {"status":code,"message":text} to the body stream (the status line is the response's own;
        /// the code in the body tells the client what failed).
        /// </summary>
        public static void BuildAndSendErrorReplyInJsonFormat(Stream output, HttpStatusCode statusCode, string message)
        {
            var data = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(new { status = (int)statusCode, message }));
            output.Write(data, 0, data.Length);
            output.Flush();
        }
    }
}
