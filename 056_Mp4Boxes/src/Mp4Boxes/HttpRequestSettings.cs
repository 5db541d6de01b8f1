/*
 * Holds the options for one HTTP request, which HttpStreamBase passes to its DeviceHttpClient; a
 * new instance means a GET of an empty path in UTF-8, without keep-alive and without a body.
 */
using System.Text;
using Basic.Protocols.Http;

namespace Mp4Boxes
{
    public partial class HttpRequestSettings
    {
        public HttpRequestType Method { get; set; }
        public string Path { get; set; }
        public Encoding TextEncoding { get; set; }
        public bool KeepAlive { get; set; }
        public string Body { get; set; }

        public HttpRequestSettings()
        {
            Method = HttpRequestType.Get;
            Path = string.Empty;
            TextEncoding = Encoding.UTF8;
            KeepAlive = false;
            Body = null;
        }
    }
}
