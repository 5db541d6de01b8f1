using System;
using System.Collections.Generic;

namespace Gardalor.RealTimeFrameProviding.Statistics
{
    [Serializable]

    public class PriorityLevelQueryPtzCommand : Gardalor.IpDevices.Commands.PtzCommand
    {
    }
}
