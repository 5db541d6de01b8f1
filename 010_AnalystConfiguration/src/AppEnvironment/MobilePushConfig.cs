using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    [Serializable]

    public class MobilePushConfig
    {
        public GatewaySettings GatewaySettings { get; set; }
    }
}
