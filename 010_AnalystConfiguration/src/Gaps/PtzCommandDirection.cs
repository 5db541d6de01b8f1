using System;
using System.Collections.Generic;

namespace Gardalor.IpDevices.Commands
{
   public enum PtzCommandDirection
    {
        // <gen>
        None,
        // </gen>
    }
}
