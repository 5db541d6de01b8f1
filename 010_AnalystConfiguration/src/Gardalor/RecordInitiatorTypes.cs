using System;
using System.Collections.Generic;

namespace Gardalor
{
   public enum RecordInitiatorTypes
    {
        Unknown,
        Scenario,
    }
}
