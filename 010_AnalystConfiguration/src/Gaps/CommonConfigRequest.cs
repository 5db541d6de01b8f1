using System;
using System.Collections.Generic;

namespace Gardalor.ConfigProviding
{
    [Serializable]

    public class CommonConfigRequest
    {
        // <gen>
        public AuthInfo AuthInfo { get; set; }
        public string ServerUrl { get; set; }
        public object ClientsConfigPriority { get; set; }
        // </gen>
    }
}
