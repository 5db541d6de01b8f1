using System;
using System.Collections.Generic;

namespace AppEnvironment
{
   public enum WellknownGuids
    {
        // <gen>
        LocalAnalyticsServerId,
        // </gen>
    }
}
