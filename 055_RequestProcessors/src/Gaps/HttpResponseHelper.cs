using System.IO;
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
