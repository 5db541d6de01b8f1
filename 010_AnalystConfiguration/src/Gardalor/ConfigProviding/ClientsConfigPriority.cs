using System;
using System.Collections.Generic;

namespace Gardalor.ConfigProviding
{
   public enum ClientsConfigPriority
    {
        ClientsHigh,
    }
}
