using System;

namespace ServerCore
{
    public partial class GatewaySettings
    {
        /// <summary>
        /// The gateway's load balancing is off: a mobile stream of a channel another server owns is served
        /// here, not left to that server (or its reserve). Unset leaves it on.
        /// </summary>
        public bool? IsLoadBalancingDisabled { get; set; }
    }
}
