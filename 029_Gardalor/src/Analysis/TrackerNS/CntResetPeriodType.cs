using System;
using System.Collections.Generic;

namespace Gardalor.Analysis.TrackerNS
{
   public enum CntResetPeriodType
    {
        // <gen>
        NeverCnt,
        T12hour,
        T24hour,
        Week,
        // </gen>
    }
}
