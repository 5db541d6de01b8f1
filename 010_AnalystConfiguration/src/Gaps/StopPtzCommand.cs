using System;
using System.Collections.Generic;

namespace Gardalor.RealTimeFrameProviding.Statistics
{
    [Serializable]

    public class StopPtzCommand : Gardalor.IpDevices.Commands.PtzCommand
    {
        // <gen>
        public int PtzPriorityLevel { get; set; }
        public object PtzPriorityToken { get; set; }
        // </gen>
    }
}
