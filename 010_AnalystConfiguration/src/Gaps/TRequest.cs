using System;
using System.Collections.Generic;

namespace Gardalor.ClientServer
{
    [Serializable]

    public class TRequest
    {
        // <gen>
        public object Lifetime { get; set; }
        public AuthInfo AuthInfo { get; set; }
        public object ServerUrls { get; set; }
        // </gen>
    }
}
