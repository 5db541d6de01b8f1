using Gardalor.ClientServer.RawProcessors;
using System;
using System.Collections.Generic;

namespace Gardalor.RealTimeFrameProviding.Statistics
{
    [Serializable]

    public class PtzPresetRefreshEvent : Gardalor.RealTimeFrameProviding.RawEvent
    {
        // <gen>
        public CameraCapabilities PresetsNames { get; set; }
        // </gen>
    }
}
