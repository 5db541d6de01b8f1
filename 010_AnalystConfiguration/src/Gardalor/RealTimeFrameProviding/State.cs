using System;
using System.Collections.Generic;

namespace Gardalor.RealTimeFrameProviding
{
    [Serializable]

    public class State
    {
        public bool ArchiveRec { get; set; }
        public Dictionary<Gardalor.IpDevices.ChannelStreamTypes, Gardalor.RealTimeFrameProviding.StreamState> GetStreamStateCopy() => new Dictionary<Gardalor.IpDevices.ChannelStreamTypes, Gardalor.RealTimeFrameProviding.StreamState>(StreamStates);

        public Dictionary<Gardalor.IpDevices.ChannelStreamTypes, Gardalor.RealTimeFrameProviding.StreamState> StreamStates { get; } = new Dictionary<Gardalor.IpDevices.ChannelStreamTypes, Gardalor.RealTimeFrameProviding.StreamState>();
        public bool IsAnalogCameraConnected { get; set; }
    }
}
