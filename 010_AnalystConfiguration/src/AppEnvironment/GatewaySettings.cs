using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    [Serializable]

    public class GatewaySettings
    {
        // <gen>
        public bool IsMobilePushEnabled { get; set; }
        // </gen>
    }
}
