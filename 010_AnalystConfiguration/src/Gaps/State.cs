using System;
using System.Collections.Generic;

namespace Gardalor.RealTimeFrameProviding
{
    [Serializable]

    public class State
    {
        // <gen>
        public bool ArchiveRec { get; set; }
        public Dictionary<Gardalor.IpDevices.ChannelStreamTypes, Gardalor.ClientServer.RemoteClientControl.Processors.StreamState> GetStreamStateCopy() => new Dictionary<Gardalor.IpDevices.ChannelStreamTypes, Gardalor.ClientServer.RemoteClientControl.Processors.StreamState>(StreamStates);

        public Dictionary<Gardalor.IpDevices.ChannelStreamTypes, Gardalor.ClientServer.RemoteClientControl.Processors.StreamState> StreamStates { get; } = new Dictionary<Gardalor.IpDevices.ChannelStreamTypes, Gardalor.ClientServer.RemoteClientControl.Processors.StreamState>();
        public bool IsAnalogCameraConnected { get; set; }
        // </gen>
    }
}
