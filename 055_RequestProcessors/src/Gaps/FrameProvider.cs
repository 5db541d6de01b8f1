using System;
using System.Collections.Generic;
using Gardalor;
using Gardalor.IpDevices;
using Gardalor.RealTimeFrameProviding;

namespace ServerCore
{
    /// <summary>
    /// Takes the frames of a running channel's streams (video and, when added, sound) through one queue of its own,
    /// attached to the channel as the RTSP source attaches its queue; GetFrames returns what arrived since the last call.
    /// </summary>
    public class FrameProvider
    {
        private readonly FrameQueueOptions queue = new FrameQueueOptions(150, 30);

        public void AddStream(RealTimeCameraChannel channel, ChannelStreamTypes streamType)
        {
            channel.AttachFrameQueue(streamType, Guid.NewGuid(), queue);
        }

        public List<FrameRef> GetFrames() => queue.DequeueAll();
    }
}
