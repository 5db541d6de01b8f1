using System;
using System.Collections.Generic;

namespace Gardalor.RealTimeFrameProviding
{
   public enum ReservedServerStatus
    {
        // <gen>
        NoError,
        ServiceIsEnded,
        UnknownError,
        FrameSavingError,
        // </gen>
    }
}
