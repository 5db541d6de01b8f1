using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    [Serializable]

    public class GatewaySettings
    {
        public bool IsMobilePushEnabled { get; set; }
    }
}
