using System;
using System.Collections.Generic;

namespace Gardalor.IpDevices.Commands
{
    [Serializable]

    public class PtzCommand : Gardalor.RealTimeFrameProviding.ChannelCommand
    {
        // <gen>
        public int PtzPriorityLevel { get; set; }
        public object PtzPriorityToken { get; set; }
        // </gen>
    }
}
