using System;
using System.Collections.Generic;

namespace Gardalor.RealTimeFrameProviding.Statistics
{
    [Serializable]

    public class StopPtzCommand : Gardalor.IpDevices.Commands.PtzCommand
    {
        public dynamic PtzPriorityToken { get; set; }
    }
}
