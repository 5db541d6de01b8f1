using System;
using System.Collections.Generic;

namespace Gardalor.Analysis.TrackerNS
{
   public enum PeopleCountingMethod
    {
        // <gen>
        Single,
        Mass,
        // </gen>
    }
}
