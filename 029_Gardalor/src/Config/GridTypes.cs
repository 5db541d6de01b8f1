using System;
using System.Collections.Generic;

namespace Gardalor.Config
{
   public enum GridTypes
    {
        // <gen>
        None,
        p3x3,
        // </gen>
    }
}
