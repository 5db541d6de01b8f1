using System;
using System.Collections.Generic;

namespace Gardalor.RealTimeFrameProviding.Statistics
{
    [Serializable]

    public class PtzPriorityLevelStateEvent
    {
        // <gen>
        public int PriorityLevel { get; set; }
        // </gen>
    }
}
