using System;
using System.Collections.Generic;

namespace Gardalor.RealTimeFrameProviding.Statistics
{
    [Serializable]

    public class PtzCapabilitiesEvent
    {
        // <gen>
        public object Capabilities { get; set; }
        // </gen>
    }
}
