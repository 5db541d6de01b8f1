using Gardalor.Config;
using Gardalor.ClientServer;
using Gardalor.NewArchive;
using Gardalor.PluginsLicensing;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Archiving;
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
        private QueryParamsParser queryParamsParser;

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

        /// <summary>The query parameters (editable) and the host the client reached this server by.</summary>
        protected QueryParamsParser GetQueryParamsParser() => queryParamsParser ?? (queryParamsParser = new QueryParamsParser(Request));

        /// <summary>The query string parameters as a dictionary (the form some processors read).</summary>
        protected Dictionary<string, string> RequestParameters => InputParameters;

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

        /// <summary>The request and response of this exchange together (as the helpers take them).</summary>
        protected HttpExchange SenderInfo => new HttpExchange(Request, Response);
        protected HttpExchange MyCommunication => SenderInfo;
        protected HttpExchange GetContext() => SenderInfo;

        protected Gardalor.Config.User GetUser() => User;
        protected Gardalor.Config.User CurrentUser() => User;
        protected Gardalor.Config.User GetCurrentUser() => User;
        protected Gardalor.Config.User LoggedUser => User;
        protected HttpExchange GetHttpContext() => SenderInfo;
        protected HttpExchange HttpListenerContext => SenderInfo;

        /// <summary>A wrong sign-in: counted for the anti-flood pause.</summary>
        protected void RegisterFailedAuthentication() => CheckAntiFloodWhenIncorrectLoginOrPassword();

        /// <summary>Answers a request that cannot be served as asked: 400 with the reason.</summary>
        protected void WriteError(string text) => WriteResultAndClose(HttpStatusCode.BadRequest, text);

        /// <summary>The root address leads to the web client (/web/).</summary>
        protected void SendRedirect() => Response.Redirect("/web/");

        /// <summary>Another web address leads to the same file under /web/.</summary>
        protected void ProcessWebRequest()
        {
            var path = new Uri(Request.UriToString()).AbsolutePath.TrimStart('/');
            var slash = path.IndexOf('/');
            Response.Redirect("/web/" + (slash < 0 ? "" : path.Substring(slash + 1)) + Request.GetQueryInRawFormat());
        }

        protected void NotFoundResponse() => WriteResultAndClose(HttpStatusCode.NotFound, "Not found");
        protected void SetErrorMessage(string text) => WriteResultAndClose(HttpStatusCode.InternalServerError, text);
        protected Gardalor.Config.User Login => User;
        protected Guid GetSessionId() => Request.SessionId;
        protected Dictionary<string, string> Parameters => InputParameters;
        protected Dictionary<string, string> GetRequestUrlParams() => InputParameters;
        protected Dictionary<string, string> GetQueryParameters() => InputParameters;
        protected Dictionary<string, string> GetUrlQuery() => InputParameters;
        /// <summary>The caller, as the archive readers take it.</summary>
        protected Gardalor.Config.User GetClientInfo() => User;
        /// <summary>The caller of the request being served (its address and client id).</summary>
        protected AppEnvironment.ClientData RequestThreadData => ClientData;

        /// <summary>The response stays an open stream: no length, it ends when the processor closes it.</summary>
        protected void SetServletOutput() => Response.ContentLength64 = -1;
        protected Stream OutputStream => Response.OutputStream;
        protected Logger LoggerInstance => LoggerFactory.GetLogger("HttpServer");

        protected string Localize(string text) => Localization.LocalizationStore.GetInstance().Translate(text);

        /// <summary>
        /// A date-time query parameter (invariant culture, taken as UTC). When it is missing or malformed the
        /// request is answered 400 with the reason and false is returned.
        /// </summary>
        protected bool TryGetDateTimeParameter(string name, out DateTime value)
        {
            value = default(DateTime);
            if (!InputParameters.TryGetValue(name.ToLowerInvariant(), out var text))
            {
                SendBadRequest("Parameter \"" + name + "\" is required");
                return false;
            }
            if (!DateTime.TryParse(text, System.Globalization.CultureInfo.InvariantCulture,
                    System.Globalization.DateTimeStyles.AdjustToUniversal | System.Globalization.DateTimeStyles.AssumeUniversal, out value))
            {
                SendBadRequest("Can't parse " + name + " parameter");
                return false;
            }
            value = DateTime.SpecifyKind(value, DateTimeKind.Utc);
            return true;
        }

        protected bool GetDate(string name, out DateTime value) => TryGetDateTimeParameter(name, out value);

        protected void PrintErrorAndStatus(string text) => WriteResultAndClose(HttpStatusCode.BadRequest, text);
        protected void WriteResult205AndClose(string text) => WriteResultAndClose(HttpStatusCode.ResetContent, text);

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

    /// <summary>The query of a request as an editable collection, and the host it was sent to.</summary>
    public class QueryParamsParser
    {
        private readonly ServerRequestInfo request;
        private readonly NameValueCollection parameters;

        public QueryParamsParser(ServerRequestInfo request)
        {
            this.request = request;
            parameters = new NameValueCollection(request.Params);
        }

        /// <summary>The parameters; a missing one reads as null.</summary>
        public NameValueCollection GetParameters() => parameters;

        /// <summary>The host the client addressed (the Host header without its port, else the local address).</summary>
        public string GetRtspChannelId()
        {
            var host = request.Headers["Host"];
            if (string.IsNullOrEmpty(host))
                return request.LocalEndPoint?.Address.ToString();
            var colon = host.LastIndexOf(':');
            return colon > 0 && host.IndexOf(']') < colon ? host.Substring(0, colon) : host;
        }
    }

    /// <summary>A request with its response.</summary>
    public class HttpExchange
    {
        public HttpExchange(ServerRequestInfo request, ResponseWrapper response)
        {
            Request = request;
            Response = response;
        }

        public ServerRequestInfo Request { get; }
        public ResponseWrapper Response { get; }
        public ServerRequestInfo GetRequest() => Request;
        public ResponseWrapper GetResponse() => Response;
        public Stream GetRequestStream() => Request.InputStream;
        public Stream GetInputStream() => Request.InputStream;
        public string RawUrl => Request.RawUrl;
        /// <summary>The request's headers.</summary>
        public NameValueCollection HttpParameters => Request.Headers;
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
