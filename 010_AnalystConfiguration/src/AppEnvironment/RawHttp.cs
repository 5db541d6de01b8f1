using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;

namespace AppEnvironment
{
    /// <summary>
    /// One HTTP request as the raw processors read it.
    /// </summary>
    [Serializable]

    public class RawHttpRequest
    {
        /// <summary>The caller's address, or null when the request came with none.</summary>
        public RemoteEndPoint GetRemoteEndPoint() => RemoteEndPoint == null ? null : new RemoteEndPoint { Address = RemoteEndPoint.Address.ToString() };
        public RawHttpRequest(string httpMethod, Uri url, Stream body = null, IPEndPoint remoteEndPoint = null)
        {
            HttpMethod = httpMethod;
            Url = url;
            InputStream = body ?? new MemoryStream();
            RemoteEndPoint = remoteEndPoint;
        }

        public string HttpMethod { get; }
        public Uri Url { get; }
        public string RawUrl => Url.PathAndQuery;
        public NameValueCollection Headers { get; } = new NameValueCollection();
        public Stream InputStream { get; }
        public IPEndPoint RemoteEndPoint { get; }
        public Encoding ContentEncoding { get; set; } = Encoding.UTF8;

        public bool ContainsSecured() => Url.Scheme == Uri.UriSchemeHttps;
        public Uri GetUrl() => Url;
        public string GetMethod() => HttpMethod;
        public string GetRawUrl() => RawUrl;
        public Encoding GetContentEncoding() => ContentEncoding;
        public Stream GetBodyStream() => InputStream;
        public string GetRequestUrlPath() => RawUrl;

        /// <summary>The extension of the last path segment ("json" for /configex.json), or empty.</summary>
        public string GetExtension()
        {
            var last = Url.AbsolutePath.Split('/').LastOrDefault() ?? string.Empty;
            var dot = last.LastIndexOf('.');
            return dot < 0 ? string.Empty : last.Substring(dot + 1).ToLowerInvariant();
        }

        /// <summary>The query parameters, names compared without case.</summary>
        public Dictionary<string, string> GetQueryParameters()
        {
            var result = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            var query = Url.Query.TrimStart('?');
            foreach (var pair in query.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var eq = pair.IndexOf('=');
                var name = Uri.UnescapeDataString(eq < 0 ? pair : pair.Substring(0, eq));
                var value = eq < 0 ? string.Empty : Uri.UnescapeDataString(pair.Substring(eq + 1).Replace('+', ' '));
                result[name] = value;
            }
            return result;
        }
    }

    /// <summary>
    /// The response a raw processor writes: status, headers, body.
    /// </summary>
    [Serializable]

    public class RawHttpResponse
    {
        /// <summary>Sends the body without a Content-Length, ended by closing the connection (a streamed answer).</summary>
        public object EnableContentLengthDisabling(bool disable) { ContentLengthDisabled = disable; return this; }
        public RawHttpResponse(Stream output = null)
        {
            OutputStream = output ?? new MemoryStream();
        }

        public HttpStatusCode StatusCode { get; set; } = HttpStatusCode.OK;
        public NameValueCollection Headers { get; } = new NameValueCollection();
        public Stream OutputStream { get; }
        public string ContentType { get; set; }
        public long ContentLength { get; set; } = -1;
        public Encoding ContentEncoding { get; set; } = Encoding.UTF8;
        public bool KeepAlive { get; set; } = true;
        public bool SendChunked { get; set; }
        public string ResponseUrl { get; set; }
        public bool ContentLengthDisabled { get; private set; }

        public void AddHeader(string name, string value) => Headers[name] = value;
        public void AppendHeader(string name, string value) => Headers.Add(name, value);
        public void SetKeepAlive(bool value) => KeepAlive = value;
        public void SetSendChunked(bool value) => SendChunked = value;
        public void SetContentEncoding(Encoding encoding) => ContentEncoding = encoding;
        public void SetContentType(string contentType) => ContentType = contentType;
        public void SetContentLength(long length) => ContentLength = length;
        public void SetResponseUrl(string url) => ResponseUrl = url;
        public Stream GetOutputStream() => OutputStream;
        public Stream GetStreamForResponseBody() => OutputStream;

        /// <summary>The body written so far as text (for a memory body).</summary>
        public string GetBodyText()
        {
            var ms = OutputStream as MemoryStream;
            return ms == null ? null : ContentEncoding.GetString(ms.ToArray());
        }
    }
}
