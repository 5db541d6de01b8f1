using System;
using System.Collections.Generic;

namespace Gardalor.RealTimeFrameProviding.Statistics
{
    [Serializable]

    public class GetCapabilitiesPtzCommand : Gardalor.IpDevices.Commands.PtzCommand
    {
    }
}
