using System;
using System.Collections.Generic;

namespace Gardalor.Common
{
   public enum AvailabilityStatus
    {
        // <gen>
        ReadOnly,
        Ready,
        Yes,
        No,
        Unavailable,
        // </gen>
    }
}
