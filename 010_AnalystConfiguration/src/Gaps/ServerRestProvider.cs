using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    [Serializable]

    public class ServerRestProvider
    {
        // <gen>
        public bool CanProxyRequestAsync(object serverUrls, object arg1) { throw new NotImplementedException(); }
        // </gen>
        public ServerRestProvider()
        {
        }

        public ServerRestProvider(object certificate)
        {
            Certificate = certificate;
        }

        public object Certificate { get; set; }

    }
}
