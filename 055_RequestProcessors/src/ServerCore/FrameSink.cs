using System.Collections.Generic;
using Gardalor;
using Gardalor.Config;
using Gardalor.ClientServer;
using Gardalor.NewArchive;
using Gardalor.PluginsLicensing;
using Gardalor.RealTimeFrameProviding;
using Gardalor.Archiving;
using Logging;
using System;

namespace ServerCore
{
    /// <summary>
    /// Takes the frames another server sends for a channel (RawFrameHandler) and hands them to whoever listens: the channel
    /// of device type 7B5D4376 (ServersConfigReseter's analytics camera) would; no part holds that device.
    /// </summary>
    public class FrameSink
    {
        public event Action<Guid, Gardalor.Frames.RawFrame> FrameReceived;

        public void PushFrame(Guid channelId, Gardalor.Frames.RawFrame frame) => FrameReceived?.Invoke(channelId, frame);
    }
}
