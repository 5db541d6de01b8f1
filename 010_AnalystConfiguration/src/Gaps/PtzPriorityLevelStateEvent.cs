using System;
using System.Collections.Generic;

namespace Gardalor.RealTimeFrameProviding.Statistics
{
    [Serializable]

    public class PtzPriorityLevelStateEvent : Gardalor.RealTimeFrameProviding.RawEvent
    {
        // <gen>
        public ConfigStorage.Rest.Configure.Objects.DeviceManufacturers.PtzPriorityLevel PriorityLevel { get; set; }
        // </gen>
    }
}
