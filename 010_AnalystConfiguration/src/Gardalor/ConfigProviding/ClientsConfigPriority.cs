using System;
using System.Collections.Generic;

namespace Gardalor.ConfigProviding
{
   public enum ClientsConfigPriority
    {
        // <gen>
        ClientsHigh,
        // </gen>
    }
}
