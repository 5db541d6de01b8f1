using System.Collections.Generic;
using Gardalor;
using Gardalor.Config;
using Gardalor.ClientServer;
using Gardalor.NewArchive;
using Gardalor.PluginsLicensing;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Archiving;
using Logging;
using System;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Web;

namespace ServerCore
{
    /// <summary>
    /// One HTTP request as the network layer hands it to a request processor.
    /// </summary>
    public class ServerRequestInfo
    {
        private readonly Uri url;

        public ServerRequestInfo(string httpMethod, Uri url, NameValueCollection headers, Stream inputStream,
            IPEndPoint localEndPoint, IPEndPoint remoteEndPoint, bool isSecure = false, Version protocolVersion = null,
            Guid sessionId = default(Guid))
        {
            this.url = url;
            HttpMethod = httpMethod ?? "GET";
            RawUrl = url.PathAndQuery;
            Headers = headers ?? new NameValueCollection();
            InputStream = inputStream ?? new MemoryStream();
            LocalEndPoint = localEndPoint;
            RemoteEndPoint = remoteEndPoint;
            IsSecure = isSecure;
            ProtocolVersion = protocolVersion ?? new Version(1, 1);
            SessionId = sessionId;
            Params = HttpUtility.ParseQueryString(url.Query);
        }

        public string HttpMethod { get; }
        public string RawUrl { get; }
        public NameValueCollection Headers { get; }
        public NameValueCollection Params { get; }
        public Stream InputStream { get; }
        public IPEndPoint LocalEndPoint { get; }
        public IPEndPoint RemoteEndPoint { get; }
        public bool IsSecure { get; }
        public Version ProtocolVersion { get; }
        public Guid SessionId { get; }

        public string GetRawUrl() => RawUrl;
        public string GetHttpMethod() => HttpMethod;

        /// <summary>The media types of the Accept header, in order.</summary>
        public string[] GetAcceptTypes() =>
            (Headers["Accept"] ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(t => t.Split(';')[0].Trim()).ToArray();

        /// <summary>The request body's encoding (charset of Content-Type), UTF-8 when none is given.</summary>
        public System.Text.Encoding GetContentEncoding()
        {
            var contentType = Headers["Content-Type"] ?? string.Empty;
            var i = contentType.IndexOf("charset=", StringComparison.OrdinalIgnoreCase);
            if (i < 0)
                return System.Text.Encoding.UTF8;
            try { return System.Text.Encoding.GetEncoding(contentType.Substring(i + 8).Trim().Trim('"')); }
            catch (ArgumentException) { return System.Text.Encoding.UTF8; }
        }
        public string UriToString() => url.ToString();
        public Stream GetInputStream() => InputStream;
        public Stream GetRequestStream() => InputStream;
        public IPEndPoint GetLocalEndPoint() => LocalEndPoint;
        public NameValueCollection GetHeaders() => Headers;
        public Version GetProtVer() => ProtocolVersion;
        public Guid GetSessionId() => SessionId;
        public bool ItsSecurityConnection() => IsSecure;
        public bool ItsHttpConnection() => !IsSecure;
        public NameValueCollection HttpHeaders() => Headers;
        public Stream QueryParams() => InputStream;
        /// <summary>The server-side address of the client's connection (the host the client reached).</summary>
        public IPEndPoint GetClientSocketAddress() => LocalEndPoint;
        public string GetQueryInRawFormat() => url.Query;

        private RequestQuery parameters;

        /// <summary>
        /// The query string as a dictionary, names in lower case (the last value of a repeated name wins); the same
        /// dictionary each call, so a processor's changes stay with the request (a forwarded request carries them).
        /// </summary>
        public RequestQuery GetParameters()
        {
            if (parameters != null)
                return parameters;
            var result = new RequestQuery();
            foreach (string key in Params.AllKeys)
                if (key != null)
                    result[key.ToLowerInvariant()] = Params[key];
            return parameters = result;
        }

        /// <summary>The Host header, else the local address the request came to.</summary>
        public string GetHost() => Headers["Host"] ?? LocalEndPoint?.ToString();

        /// <summary>The first path segment: the name of the requested object.</summary>
        public string GetObjectName() => url.AbsolutePath.Trim('/').Split('/')[0];

        public string GetContextDescription() => HttpMethod + " " + RawUrl + " from " + RemoteEndPoint;
    }

    /// <summary>The parameters of a request by name (any case); a missing one reads as null.</summary>
    public class RequestQuery : System.Collections.Generic.Dictionary<string, string>
    {
        public RequestQuery() : base(StringComparer.OrdinalIgnoreCase)
        {
        }

        public new string this[string name]
        {
            get => TryGetValue(name, out var value) ? value : null;
            set => base[name] = value;
        }
    }
}
