using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    [Serializable]

    public class MobilePushConfig
    {
        // <gen>
        public GatewaySettings GatewaySettings { get; set; }
        // </gen>
    }
}
