using System;
using System.Collections.Generic;

namespace Gardalor.RealTimeFrameProviding.Statistics
{
    [Serializable]

    public class PresetsQueryPtzCommand : Gardalor.IpDevices.Commands.PtzCommand
    {
    }
}
