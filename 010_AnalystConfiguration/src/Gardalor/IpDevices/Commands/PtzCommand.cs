using System;
using System.Collections.Generic;

namespace Gardalor.IpDevices.Commands
{
    [Serializable]

    public class PtzCommand : Gardalor.RealTimeFrameProviding.ChannelCommand
    {
        public ConfigStorage.Rest.Configure.Objects.DeviceManufacturers.PtzPriorityLevel PtzPriorityLevel { get; set; }
        public dynamic PtzPriorityToken { get; set; }
    }
}
