/*
 * Holds the settings for building an HTTP request to a device, each behind a Get/Set pair that
 * stores the value without checks. The constructors fill only the URL, credential, narrow and IPv6
 * values. Every other field keeps its default until a setter runs, except that redirects are
 * followed by default. The constructor taking connection parameters derives the full URL from
 * host, port, scheme and query, and takes the credential and flags from the same parameters.
 */
using System;
using System.Net;
using Gardalor.RealTimeFrameProviding;
using Basic.Utils.Cgi;

namespace Mp4Boxes
{
    /// <summary>
    /// Класс, который содержит в себе требуемые команды и перемнные для формирования и отправки HttpWebRequest запроса на IP камеру. 
    /// </summary>
    public partial class CgiRequestOptions
    {
        /// <summary>
        /// No constructor sets this, so it stays 0 unless SetPort is called; the constructors put
        /// the port into the URL instead.
        /// </summary>
        private int f_Port;
        private string f_Method;
        private string f_Accept;
        private string f_Url;
        private bool f_IsNarrow;
        private NetworkCredential f_Credential; //  Логин/пароль
        private WebRequestAuthenticationType f_AuthenticationType; // Digest/Basic (Каким образом авторизирумеея)
        private bool f_KeepAlive;
        private string f_UserAgent;
        private string f_ContentType; // mime/type
        private bool f_IsIpv6Enabled;
        private bool f_UseProxy;

        public int GetPort()
        {
            return f_Port;
        }

        public void SetPort(int port)
        {
            f_Port = port;
        }

        public string GetMethod()
        {
            return f_Method;
        }

        public void SetMethod(string method)
        {
            f_Method = method;
        }

        public string GetAccept()
        {
            return f_Accept;
        }

        public void SetAccept(string accept)
        {
            f_Accept = accept;
        }

        public string GetUrl()
        {
            return f_Url;
        }

        public void SetUrl(string url)
        {
            f_Url = url;
        }

        public bool GetIsNarrow()
        {
            return f_IsNarrow;
        }

        public void SetIsNarrow(bool isNarrow)
        {
            f_IsNarrow = isNarrow;
        }

        public NetworkCredential GetCredential()
        {
            return f_Credential;
        }

        public void SetCredential(NetworkCredential credential)
        {
            f_Credential = credential;
        }

        public WebRequestAuthenticationType GetAuthenticationType()
        {
            return f_AuthenticationType;
        }

        public void SetAuthenticationType(WebRequestAuthenticationType authenticationType)
        {
            f_AuthenticationType = authenticationType;
        }

        public bool GetKeepAlive()
        {
            return f_KeepAlive;
        }

        public void SetKeepAlive(bool keepAlive)
        {
            f_KeepAlive = keepAlive;
        }

        public string GetUserAgent()
        {
            return f_UserAgent;
        }

        public void SetUserAgent(string userAgent)
        {
            f_UserAgent = userAgent;
        }

        public string GetContentType()
        {
            return f_ContentType;
        }

        public void SetContentType(string contentType)
        {
            f_ContentType = contentType;
        }

        public bool GetIsIpv6Enabled()
        {
            return f_IsIpv6Enabled;
        }

        public void SetIsIpv6Enabled(bool isIpv6Enabled)
        {
            f_IsIpv6Enabled = isIpv6Enabled;
        }

        public bool GetUseProxy()
        {
            return f_UseProxy;
        }

        public void SetUseProxy(bool useProxy)
        {
            f_UseProxy = useProxy;
        }

        public bool GetFollowRedirects()
        {
            return f_FollowRedirects;
        }

        public void SetFollowRedirects(bool followRedirects)
        {
            f_FollowRedirects = followRedirects;
        }

        /// <summary>
        /// The only field with a non-default starting value: redirects are followed unless
        /// SetFollowRedirects(false) is called.
        /// </summary>
        private bool f_FollowRedirects = true;

        /// <summary>
        /// The false argument makes use of this constructor a compiler warning rather than an
        /// error.
        /// </summary>
        [System.Obsolete("Устарело от 24.02.2014", false)]
        public CgiRequestOptions(string command, NetworkCredential deviceCredential, bool isNarrow,
            bool isIpv6Enabled = false)
        {
            SetUrl(command);
            SetCredential(deviceCredential);
            SetIsNarrow(isNarrow);
            SetIsIpv6Enabled(isIpv6Enabled);
        }

        /// <summary>
        /// The command becomes the whole URL; the credential stays null and IsNarrow stays false.
        /// </summary>
        public CgiRequestOptions(string command, bool isIpv6Enabled)
        {
            SetUrl(command);
            SetIsIpv6Enabled(isIpv6Enabled);
        }

        public CgiRequestOptions(ConnectionParameters connectionParameters, string query)
        {
            string host = ConnectionParameterExtensions.GetHost(connectionParameters);
            int port = ConnectionParameterExtensions.GetPort(connectionParameters, 80);
            SetUrl(GetUri(host, port, query, ConnectionParameterExtensions.IsSecure(connectionParameters)));
            SetCredential(ConnectionParameterExtensions.GetNetworkCredential(connectionParameters));
            SetIsNarrow(connectionParameters.IsNarrow);
            SetIsIpv6Enabled(connectionParameters.IsIpv6Enabled);
        }

        private static string GetUri(string host, int port, string query, bool isSecure)
        {
            var protocolUriScheme = isSecure ? "https" : "http";
            return AddressHelper.CombineUrl(String.Format("{0}://{1}:{2}", protocolUriScheme, host, port), query);
        }
    }
}
