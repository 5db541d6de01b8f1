using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using Gardalor;
using Logging;

namespace ServerCore
{
    /// <summary>
    /// The request and response under the other names the HTTP processors use for them, and the
    /// ways they answer.
    /// </summary>
    public abstract partial class RequestProcessorBase
    {
        private Dictionary<string, string> parameters;
        private RequestProcessors.RequestParameters parsedParameters;

        protected ResponseWrapper MyResponse => Response;
        protected ResponseWrapper ResponseStream => Response;
        protected HttpResponseView HttpContext_ => new HttpResponseView(Response);
        protected ServerRequestInfo Request_ => Request;
        protected ServerRequestInfo GetRequestInfo() => Request;
        protected ServerRequestInfo GetUsedInput() => Request;
        protected ResponseWrapper GetHeaderBuilder() => Response;
        protected ResponseWrapper WritePageResult() => Response;

        /// <summary>The query string parameters, names in lower case; editable by the processor.</summary>
        protected Dictionary<string, string> InputParameters => parameters ?? (parameters = Request.GetParameters());
        protected Dictionary<string, string> GetParams => InputParameters;
        protected Dictionary<string, string> GetQueryStringParams() => InputParameters;

        /// <summary>The query parsed as a stream request (channel, login, archive position...).</summary>
        internal RequestProcessors.RequestParameters GetQueryParamsParser() =>
            parsedParameters ?? (parsedParameters = RequestProcessors.RequestParameters.Parse(Request.RawUrl, AuthInfo));

        /// <summary>A query parameter converted to the default's type, or the default when absent or malformed.</summary>
        protected T GetParameter<T>(string name, T defaultValue)
        {
            if (!InputParameters.TryGetValue(name.ToLowerInvariant(), out var text))
                return defaultValue;
            try
            {
                if (typeof(T) == typeof(bool) && (text == "1" || text == "0"))
                    return (T)(object)(text == "1");
                return (T)Convert.ChangeType(text, typeof(T), System.Globalization.CultureInfo.InvariantCulture);
            }
            catch (FormatException)
            {
                return defaultValue;
            }
        }

        protected void SendResponse(HttpStatusCode statusCode, string text) => WriteResultAndClose(statusCode, text);

        protected void SendResponse(HttpStatusCode statusCode, string json, bool isJson)
        {
            if (isJson)
                Response.ContentType = "application/json; charset=utf-8";
            WriteResultAndClose(statusCode, json);
        }

        protected void SendTextResponse(HttpStatusCode statusCode, string text) => WriteResultAndClose(statusCode, text);
        protected void SendErrorResponse(HttpStatusCode statusCode, string text) => WriteResultAndClose(statusCode, text);
        protected void RequestServeFailed(HttpStatusCode statusCode, string text) => WriteResultAndClose(statusCode, text);
        protected void SendErrorMessage(string text) => WriteResultAndClose(HttpStatusCode.InternalServerError, text);
        protected void SendBadRequest(string text) => WriteResultAndClose(HttpStatusCode.BadRequest, text);
        protected void DenyAccessWithReason(string text) => WriteResultAndClose(HttpStatusCode.Forbidden, text);
    }

    /// <summary>Setter-style view of a response (the form some processors use).</summary>
    public class HttpResponseView
    {
        private readonly ResponseWrapper response;

        public HttpResponseView(ResponseWrapper response)
        {
            this.response = response;
        }

        public void KeepAlive(bool keepAlive) => response.KeepAlive = keepAlive;
        public void SendChunked(bool chunked) => response.SendChunked = chunked;
        public void ContentType(string contentType) => response.ContentType = contentType;
        public void Charset(Encoding encoding) => response.ContentEncoding = encoding;
        public void ContentLength(long length) => response.ContentLength64 = length;
        public void SetHeader(string name, string value) => response.Headers[name] = value;
        public Stream WriteStream() => response.OutputStream;
    }
}
