/*
 * Opens a TCP connection to the device and writes a hand-built HTTP/1.1 request head, returning
 * the network stream for the caller to send any body and read the reply. The head is built from
 * the method, content type and length, custom headers and authentication type, so these must be
 * set before Connect. Only the first successful Connect writes the head; later calls return the
 * same stream. CloseConnection closes the underlying client.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Gardalor.RealTimeFrameProviding;
using Basic.Utils.Cgi;

namespace Mp4Boxes
{
    public class RawHttpRequest
    {
        private readonly ConnectionParameters f_ConnectionParameters;
        private readonly string f_Query;
        private TcpClient f_Client;
        private NetworkStream f_NetworkStream;
        private string f_Method;
        private WebRequestAuthenticationType f_WebRequestAuthenticationType;
        private string f_ContentType;
        /// <summary>
        /// Starts at 0, so a "Content-Length: 0" header is sent unless this is set to -1, the value
        /// that leaves the header out.
        /// </summary>
        private int f_ContentLength;

        public string GetMethod()
        {
            return f_Method;
        }

        public void SetMethod(string method)
        {
            f_Method = method;
        }

        public WebHeaderCollection GetHeaders()
        {
            return f_Headers;
        }

        public void SetHeaders(WebHeaderCollection headers)
        {
            f_Headers = headers;
        }

        public WebRequestAuthenticationType GetAuthenticationType()
        {
            return f_WebRequestAuthenticationType;
        }

        public void SetAuthenticationType(WebRequestAuthenticationType authenticationType)
        {
            f_WebRequestAuthenticationType = authenticationType;
        }

        public string GetContentType()
        {
            return f_ContentType;
        }

        public void SetContentType(string contentType)
        {
            f_ContentType = contentType;
        }

        public int GetContentLength()
        {
            return f_ContentLength;
        }

        public void SetContentLength(int contentLength)
        {
            f_ContentLength = contentLength;
        }

        /// <summary>
        /// Starts empty; setting it to null drops all custom headers rather than failing.
        /// </summary>
        private WebHeaderCollection f_Headers = new WebHeaderCollection();
        public readonly Version httpVersion = new Version(1, 1);

        /// <summary>
        /// The query is written verbatim into the request line between method and version, so it
        /// must already be the path the device expects.
        /// </summary>
        public RawHttpRequest(ConnectionParameters connectionParameters, string query)
        {
            if (connectionParameters == null)
            {
                throw new ArgumentNullException("connectionParameters");
            }
            if (query == null)
            {
                throw new ArgumentNullException("query");
            }

            f_ConnectionParameters = connectionParameters;
            f_Query = query;
        }

        public NetworkStream Connect()
        {
            // A second call returns the open stream without writing the head again, so settings
            // changed after the first call are not sent.
            if (f_Client != null)
            {
                return f_NetworkStream;
            }

            f_Client = TcpClientFactory.Create(f_ConnectionParameters.IsNarrow, false);
            try
            {
                f_Client.Connect(ConnectionParameterExtensions.GetHost(f_ConnectionParameters),
                    ConnectionParameterExtensions.GetPort(f_ConnectionParameters, 80));
                f_NetworkStream = f_Client.GetStream();
            }
            catch
            {
                // The client is closed and cleared so a later Connect starts over; the original
                // exception still reaches the caller.
                f_Client.CloseSafely();
                f_Client = null;
                throw;
            }

            var info = HttpInfoGeneration();
            var streamWriter = Encoding.UTF8.GetBytes(info);
            f_NetworkStream.Write(streamWriter, 0, streamWriter.Length);
            return f_NetworkStream;
        }

        private string HttpInfoGeneration()
        {
            // Example: method "GET" and query "/param.cgi" give the request line "GET /param.cgi
            // HTTP/1.1".
            var sb = new StringBuilder();
            // Each line ends with CRLF, as the HTTP standard specifies, whatever the platform
            // newline is.
            sb.Append(GetMethod() + " " + f_Query + String.Format(" HTTP/{0}", httpVersion) + "\r\n");

            if (!String.IsNullOrEmpty(GetContentType()))
            {
                sb.Append("Content-type: " + GetContentType() + "\r\n");
            }

            if (GetContentLength() != -1)
            {
                sb.Append("Content-Length: " + GetContentLength() + "\r\n");
            }

            if (GetHeaders() != null)
            {
                foreach (var key in GetHeaders().AllKeys)
                {
                    sb.Append(key + ": " + GetHeaders()[key] + "\r\n");
                }
            }

            if (GetAuthenticationType() == WebRequestAuthenticationType.Basic)
            {
                // Basic credentials come from the connection parameters' login and password.
                sb.Append("Authorization: Basic " + AuthHeaderBuilder.GetHeaderValue(
                    f_ConnectionParameters.Login, f_ConnectionParameters.Password) + "\r\n");
            }
            else if (GetAuthenticationType() == WebRequestAuthenticationType.Digest)
            {
                throw new NotImplementedException("Digest Authorization is not implemented");
            }

            // The empty line ends the header block; without it the device keeps waiting for more
            // headers.
            sb.Append("\r\n");
            return sb.ToString();
        }

        public void CloseConnection()
        {
            StreamExtensions2.CloseSafely(f_Client);
        }
    }
}
