using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using AccessRules;
using Gardalor;
using Gardalor.Config;

namespace AppEnvironment
{
    /// <summary>
    /// Base of the raw HTTP request processors: one instance per request. The server hands it the
    /// request, the response and the caller (Attach), calls AfterConstruct, then ProcessRequest,
    /// which writes the response.
    /// </summary>
    [Serializable]

    public abstract class DateTimeParser : Gardalor.Network.IHttpRequestProcessor
    {
        private RawHttpRequest _request;
        private RawHttpResponse _response;
        private AuthInfo _authInfo;
        private User _user;
        private Dictionary<string, string> _parameters;
        private bool _responseStarted;

        protected Logger LoggerInstance { get; } = ErrorLog.GetLogger("RawRequests");

        public void Attach(RawHttpRequest request, RawHttpResponse response, AuthInfo authInfo, User user)
        {
            _request = request;
            _response = response;
            _authInfo = authInfo;
            _user = user;
            _parameters = request.GetQueryParameters();
            AfterConstruct();
        }

        protected virtual void AfterConstruct()
        {
        }

        /// <summary>
        /// The request as the server's request port read it: the processor answers into a response in
        /// memory, which goes out whole (status line, headers, body).
        /// </summary>
        public void ProcessHttpRequest(string method, Uri url, System.Collections.Specialized.NameValueCollection headers, Stream body,
            IPEndPoint localEndPoint, IPEndPoint remoteEndPoint, Stream output, AuthInfo authInfo, User user)
        {
            var request = new RawHttpRequest(method, url, body, remoteEndPoint);
            if (headers != null)
                request.Headers.Add(headers);
            var response = new RawHttpResponse();
            Attach(request, response, authInfo, user);
            try
            {
                ProcessRequest();
            }
            catch (Exception exception)
            {
                // A processor that wrote its error answer rethrows for the host to see: logged here, the answer still goes out.
                ErrorLog.LogException(exception, GetType().Name + ": " + url);
                if (((MemoryStream)response.OutputStream).Length == 0)
                    response.StatusCode = HttpStatusCode.InternalServerError;
            }
            var content = ((MemoryStream)response.OutputStream).ToArray();
            var head = new StringBuilder();
            head.Append("HTTP/1.1 ").Append((int)response.StatusCode).Append(' ').Append(response.StatusCode).Append("\r\n");
            if (!string.IsNullOrEmpty(response.ContentType))
                head.Append("Content-Type: ").Append(response.ContentType).Append("\r\n");
            foreach (string name in response.Headers)
                if (!string.Equals(name, "Content-Length", StringComparison.OrdinalIgnoreCase) && !string.Equals(name, "Content-Type", StringComparison.OrdinalIgnoreCase))
                    head.Append(name).Append(": ").Append(response.Headers[name]).Append("\r\n");
            if (!response.ContentLengthDisabled)
                head.Append("Content-Length: ").Append(content.Length).Append("\r\n");
            head.Append("Connection: close\r\n\r\n");
            var headBytes = Encoding.ASCII.GetBytes(head.ToString());
            output.Write(headBytes, 0, headBytes.Length);
            output.Write(content, 0, content.Length);
            output.Flush();
        }

        public abstract void ProcessRequest();

        /// <summary>
        /// Reads a time stamp of a request: ISO 8601 ("2026-12-13T10:00:00Z") or
        /// "yyyy-MM-dd HH:mm:ss"; a time without zone is taken as UTC.
        /// </summary>
        public static bool TryParseTimeStamp(string timeStamp, out DateTime dateTime)
        {
            var styles = System.Globalization.DateTimeStyles.AdjustToUniversal | System.Globalization.DateTimeStyles.AssumeUniversal;
            if (DateTime.TryParseExact(timeStamp, new[] { "yyyy-MM-dd'T'HH:mm:ss.FFFFFFFK", "yyyy-MM-dd HH:mm:ss", "dd.MM.yyyy HH:mm:ss" }, System.Globalization.CultureInfo.InvariantCulture, styles, out dateTime))
                return true;
            return DateTime.TryParse(timeStamp, System.Globalization.CultureInfo.InvariantCulture, styles, out dateTime);
        }

        public RawHttpRequest GetRequest() => _request;
        public RawHttpRequest GetHttpRequest() => _request;
        public RawHttpResponse GetResponse() => _response;
        protected RawHttpRequest Request => _request;
        protected RawHttpResponse Response => _response;
        public AuthInfo GetAuthInfo() => _authInfo;
        public User GetCurrentUser() => _user;
        public User GetStoredUser() => _user;
        protected string GetCurrentUserName() => _authInfo?.UserName;
        public Dictionary<string, string> GetParameters() => _parameters;
        public Dictionary<string, string> RequestOptions() => _parameters;
        public Dictionary<string, string> GetQueryParameters() => _parameters;
        public Dictionary<string, string> GetRequestParameters() => _parameters;
        public RawHttpRequest GetConnection() => _request;

        /// <summary>"json" when the path ends in .json or the format parameter asks for it, else "xml".</summary>
        protected string GetRequestedFormat()
        {
            string format;
            if (_parameters.TryGetValue("format", out format) && !string.IsNullOrEmpty(format))
                return format.ToLowerInvariant();
            var extension = _request.GetExtension();
            return string.IsNullOrEmpty(extension) ? "xml" : extension;
        }

        protected void CompleteConstruction()
        {
        }

        protected void InitializeResponse()
        {
            _response.StatusCode = HttpStatusCode.OK;
        }

        protected void BeginResponse()
        {
            _responseStarted = true;
        }

        public bool ResponseStarted => _responseStarted;

        /// <summary>Writes the text in its raw form: gzip-compressed and base64-encoded, as the monitoring agent reads /serverinfo.</summary>
        public void SendRawTextResponse(HttpStatusCode status, string text, bool close)
        {
            using (var packed = new MemoryStream())
            {
                using (var zip = new System.IO.Compression.GZipStream(packed, System.IO.Compression.CompressionMode.Compress, true))
                {
                    var bytes = Encoding.UTF8.GetBytes(text ?? string.Empty);
                    zip.Write(bytes, 0, bytes.Length);
                }
                SendTextResponse(status, Convert.ToBase64String(packed.ToArray()), close);
            }
        }

        /// <summary>Writes the text as the answer with the status.</summary>
        protected void SendResponse(HttpStatusCode status, string text)
        {
            SendTextResponse(status, text, true);
        }

        public void SendTextResponse(HttpStatusCode status, string text, bool close)
        {
            _response.StatusCode = status;
            if (_response.ContentType == null)
                _response.ContentType = "text/plain; charset=utf-8";
            var bytes = _response.ContentEncoding.GetBytes(text ?? string.Empty);
            _response.OutputStream.Write(bytes, 0, bytes.Length);
            _responseStarted = true;
        }

        protected void AnswerNotOk(string message)
        {
            SendTextResponse(HttpStatusCode.BadRequest, message, true);
        }

        protected void RedirectTo(HttpStatusCode status, string message)
        {
            SendTextResponse(status, message, true);
        }

        // The PTZ handler's answers: the text with status OK.
        protected void SendText(string text) => SendTextResponse(HttpStatusCode.OK, text, true);

        public void SendError(string message)
        {
            SendTextResponse(HttpStatusCode.BadRequest, message, true);
        }
    }
}
