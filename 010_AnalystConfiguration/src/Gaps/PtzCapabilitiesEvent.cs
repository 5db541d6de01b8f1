using System;
using System.Collections.Generic;

namespace Gardalor.RealTimeFrameProviding.Statistics
{
    [Serializable]

    public class PtzCapabilitiesEvent : Gardalor.RealTimeFrameProviding.RawEvent
    {
        // <gen>
        public dynamic Capabilities { get; set; }
        // </gen>
    }
}
