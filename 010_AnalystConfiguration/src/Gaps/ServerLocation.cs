using System;
using System.Collections.Generic;

namespace Gardalor.ClientServer
{
    [Serializable]

    public class ServerLocation
    {
        public ServerLocation()
        {
        }

        public ServerLocation(string _storageUrl, object httpsUrlHost, string _externalStorageUrl, object httpsExternalUrlHost)
        {
            _storageUrl = _storageUrl;
            HttpsUrlHost = httpsUrlHost;
            _externalStorageUrl = _externalStorageUrl;
            HttpsExternalUrlHost = httpsExternalUrlHost;
        }

        public string _storageUrl { get; set; }
        public object HttpsUrlHost { get; set; }
        public string _externalStorageUrl { get; set; }
        public object HttpsExternalUrlHost { get; set; }

        public ServerLocation(string defaultServerIp, object getMainPort, object getSslPort)
        {
            DefaultServerIp = defaultServerIp;
            GetMainPort = getMainPort;
            GetSslPort = getSslPort;
        }

        public string DefaultServerIp { get; set; }
        public object GetMainPort { get; set; }
        public object GetSslPort { get; set; }

        public ServerLocation(object empty, object empty2)
        {
            Empty = empty;
            Empty2 = empty2;
        }

        public object Empty { get; set; }
        public object Empty2 { get; set; }

        // <gen>
        public string HttpUrl { get; set; }
        public string HttpExternalUrl { get; set; }
        public string HttpsExternalUrl { get; set; }
        public string GetServerUrl(object networkProtocol) { throw new NotImplementedException(); }
        // </gen>
    }
}
