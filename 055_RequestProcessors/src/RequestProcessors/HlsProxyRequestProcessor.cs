/*
 * Handles "hls" requests by sending them on to a gateway whose URL is looked up for the local
 * address the request arrived on. AfterConstruct reads the gateway settings and builds the gateway
 * and redirect URLs. ProcessRequest then either redirects the client to that URL or fetches it
 * itself and copies the reply into the response, depending on the settings. Problems are gathered
 * in _errorMsg and reported once through SetErrorMessage and the base ProcessRequest. Trace and
 * error logging through ELog and TLog runs only when debug tracing was on at type initialization.
 */
using Gardalor.ClientServer;
using Gardalor.Config;
using Gardalor.Config.ConfigProviding;
using ServerCore;
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;

namespace RequestProcessors
{
    [RawRequestProcessorRegInfo(RequestName = "hls", RequestProcessorType = typeof(HlsProxyRequestProcessor))]
    class HlsProxyRequestProcessor : RequestProcessorBase
    {
        private readonly ApiClientFactory _commands;

        private readonly ServerSettings _serverSettings;

        /// <summary>
        /// Read once, when the type initializes, so turning debug tracing on or off later has no
        /// effect on this class.
        /// </summary>
        private static readonly bool DebugTrace = LoggerFactory.IsDebugTraceEnabled();

        private static readonly Logging.Logger HlsLog = LoggerFactory.GetLogger("HlsWork");

        /// <summary>
        /// Logs only under debug tracing, whereas WriteError always logs.
        /// </summary>
        private static void ELog(Exception e, string msg, params object[] args)
        {
            if (!DebugTrace)
                return;
            WriteError(e, msg, args);
        }
 
        private static void WriteError(Exception e, string msg, params object[] args)
        {
            HlsLog.Error(e, ELogF(msg, args));
        }

        private static void TLog(string msg, params object[] args)
        {
            if (!DebugTrace)
                return;
            WriteTrace(msg, args);
        }

        private static void WriteTrace(string msg, params object[] args)
        {
            HlsLog.Trace(ELogF(msg, args));
        }

        private static string ELogF(string msg, params object[] args)
        {
            // The leading newline makes the formatted message start on its own line. The message
            // is run through string.Format, so literal braces in msg would need escaping.
            return $"{string.Empty}{Environment.NewLine}{string.Format(msg, args)}";
        }

        public HlsProxyRequestProcessor(IServerSettingsCache cache, ApiClientFactory commands)
        {
            _commands = commands;
            // The settings are taken once, at construction. A null result is handled in
            // AfterConstruct.
            _serverSettings = cache.GetCachedServerSettings();
        }

        /// <summary>
        /// 60000 ms, that is 60 seconds, used as both the request timeout and the read/write
        /// timeout of the forwarded call.
        /// </summary>
        protected int TimeoutMs = 60000;

        /// <summary>
        /// A non-empty value means the error path. ProcessRequest's checks set it, and so does a
        /// WebException in ProxyHlsTranslate.
        /// </summary>
        private string _errorMsg;
        private string _gatewayUrl;
        private string _redirectUrl;

        private bool _forbidGateway;
        private bool _forbidProxy;

        protected override void AfterConstruct()
        {
            base.AfterConstruct();
            try
            {
                // With no settings, the gateway is allowed and _forbidProxy is true, which makes
                // ProcessRequest proxy rather than redirect.
                if (_serverSettings == null)
                {
                    _forbidGateway = false;
                    _forbidProxy = true;
                }
                else
                {
                    _forbidGateway = _serverSettings.GatewaySettings.ForbidGateway;
                    // The setting is negated. ForbidProxy true gives _forbidProxy false, so the
                    // client is redirected; ForbidProxy false gives _forbidProxy true, so the
                    // request is proxied.
                    _forbidProxy = !_serverSettings.GatewaySettings.ForbidProxy;
                }

                // A missing endpoint throws here, but the catch below only logs it. That leaves
                // _gatewayUrl null, so ProcessRequest later reports "No end point".
                if (GetRequest().GetLocalEndPoint() == null)
                {
                    throw new RequestProcessorException("no end point");
                }

                var anyAdapter = GetRequest().GetLocalEndPoint().Address;
                var hlsbase = _commands.GetGatewayLocator();
                // An IPv6 loopback endpoint is replaced by the IPv4 loopback text before the
                // gateway lookup; other addresses are passed as they are.
                var useAddress = anyAdapter.Equals(IPAddress.IPv6Loopback) ? IPAddress.Loopback.ToString() : anyAdapter.ToString();
                _gatewayUrl = hlsbase.GetGatewayUrl(useAddress);
                // The incoming raw URL, with its path and query, is appended to the gateway URL.
                _redirectUrl = _gatewayUrl + GetRequest().GetRawUrl();
            }
            catch (RequestProcessorException rprex)
            {
                ELog(rprex, "rpexffksdokowsdsseweas");
            }
            catch (Exception e)
            {
                // Any other exception is always logged and then rethrown, so construction of the
                // processor fails.
                WriteError(e, "Hls proxy Ctr.");
                throw;
            }
        }

        public override void ProcessRequest()
        {
            try
            {
                TLog("Source Url: {0}, LocalEndPoint {1}, Gateway Url {2}, Gateway redirect Url {3}", 
                    GetRequest().GetRawUrl(), 
                    GetRequest().GetLocalEndPoint(),
                    _gatewayUrl,
                    _redirectUrl);

                try
                {
                    // The checks run in this order, and the first match supplies the message.
                    if (_forbidGateway)
                    {
                        _errorMsg = "SymeZo is forbidden";
                    }
                    else if (_gatewayUrl == null)
                    {
                        _errorMsg = "No end point";
                    }
                    else if (_redirectUrl == null)
                    {
                        _errorMsg = "No redirect";
                    }
                    // Returning from inside the try still runs the finally below, which sends the
                    // error.
                    if (!string.IsNullOrEmpty(_errorMsg))
                        return;

                    if (!_forbidProxy)
                    {
                        RedirectHlsTranslate(_redirectUrl);
                    }
                    else
                    {
                        ProxyHlsTranslate(_redirectUrl);
                    }
                }
                finally
                {
                    // This covers both the early return above and a WebException message that
                    // ProxyHlsTranslate has stored.
                    if (!string.IsNullOrEmpty(_errorMsg))
                    {
                        SetErrorMessage(_errorMsg);
                        base.ProcessRequest();
                    }
                }
            }
            catch (RequestProcessorException rprex)
            {
                ELog(rprex, "rpexffsseweas");
                // The check skips this if the finally already reported an error, so nothing is
                // reported twice. A "No content" exception from CopyResponse arrives here with
                // _errorMsg still empty and is reported here.
                if (string.IsNullOrEmpty(_errorMsg))
                {
                    SetErrorMessage(rprex.Message);
                    base.ProcessRequest();
                }
            }
        }

        private void RedirectHlsTranslate(string redirect)
        {
            TLog("All request waw redirect {0}", redirect);
            // The redirect goes to the _redirectUrl field; the parameter is used only for the
            // trace line.
            GetResponse().Redirect(_redirectUrl);
        }

        private void ProxyHlsTranslate(string redirect)
        {
            TLog("All request waw proxy {0}", redirect);
            try
            {
                // The forwarded call is a GET with no body, so the client's input stream is closed
                // first.
                GetRequest().GetInputStream().Close();
                // Appends "&localrequest=true" to the forwarded URL.
                var req = (HttpWebRequest)HttpWebRequest.Create(redirect + "&localrequest=true");
                try
                {
                    req.Method = "GET";
                    req.Timeout = TimeoutMs;
                    req.ReadWriteTimeout = TimeoutMs;
                    req.SendChunked = false;
                    req.UserAgent = GetServerContext().GetProductInfo().GetUserAgent();
                    req.ServicePoint.UseNagleAlgorithm = false;
                    // A null Proxy makes the call connect directly, ignoring any system proxy
                    // settings.
                    req.Proxy = null;
                    ForwardResponse(GetResponse(), req);
                }
                finally
                {
                    TLog("req Aborted");
                    // Abort runs after a successful copy and after a failure alike, releasing the
                    // upstream connection either way.
                    req.Abort();
                }
            }
            catch (WebException wex)
            {
                ELog(wex, "webexdksodkaoskdoa");
                // Only a WebException produces an error message for the client. IO and listener
                // exceptions below are logged under debug tracing only and leave the response as
                // it is.
                _errorMsg = wex.Message;
            }
            catch (IOException ioex)
            {
                ELog(ioex, "ioexdksodkaossalsklaplspkdoa");
            }
            catch (HttpListenerException httpex)
            {
                ELog(httpex, "helexdksodkaossalsklaplspkdoa");
            }
        }

        private static void ForwardResponse(ResponseWrapper response, HttpWebRequest request)
        {
            // HttpWebRequest.GetResponse throws WebException for non-success status codes, which
            // ProxyHlsTranslate catches.
            var webResponse = (HttpWebResponse)request.GetResponse();
            CopyResponse(response, webResponse);
        }

        private static void CopyResponse(ResponseWrapper response, HttpWebResponse webResponse)
        {
            var wrstrm = webResponse.GetResponseStream();
            if (wrstrm == null)
            {
                throw new RequestProcessorException("Failed to get a forwarding stream");
            }
            // HttpWebResponse reports -1 when the upstream sends no length, so chunked or empty
            // upstream replies are rejected here.
            if (webResponse.ContentLength <= 0L)
            {
                throw new RequestProcessorException("No content");
            }
            response.SetSendChunked(false);
            response.SetContentType(webResponse.ContentType);

            foreach (var hd in webResponse.Headers.AllKeys)
            {
                // Headers already present on the outgoing response are skipped, so values set
                // earlier are kept.
                if (!response.GetHeaders().AllKeys.Contains(hd))
                    response.AddHeader(hd, webResponse.Headers[hd]);
            }

            var offset = 0;
            var left = (int)webResponse.ContentLength;
            var all = new byte[left];
            
            var todo = left;
            // Reads go in chunks of at most 51200 bytes. For a length of 120000, two full reads
            // leave 17600 bytes, and the next read size shrinks to 17600.
            var readsz = Math.Min(left, 51200);
            var buf = new byte[readsz];
            int reed;
            while ((reed = wrstrm.Read(buf, 0, readsz)) > 0)
            {
                Buffer.BlockCopy(buf, 0, all, offset, reed);
                offset += reed;
                todo -= reed;
                readsz = Math.Min(readsz, todo);
            }

            if (!string.IsNullOrEmpty(webResponse.ContentEncoding))
            {
                // The upstream content encoding name is turned into a text Encoding through
                // Encoding.GetEncoding.
                response.SetContentEncoding(Encoding.GetEncoding(webResponse.ContentEncoding));
            }

            response.SetContentLength64(left);
            response.GetOutputStream().Write(all, 0, left);
        }
    }
}
