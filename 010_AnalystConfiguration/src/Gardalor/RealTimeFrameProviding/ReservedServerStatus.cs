using System;
using System.Collections.Generic;

namespace Gardalor.RealTimeFrameProviding
{
   public enum ReservedServerStatus
    {
        NoError,
        ServiceIsEnded,
        UnknownError,
        FrameSavingError,
    }
}
