using System;
using System.Collections.Generic;

namespace Gardalor
{
   public enum RecordInitiatorTypes
    {
        // <gen>
        Unknown,
        Scenario,
        // </gen>
    }
}
