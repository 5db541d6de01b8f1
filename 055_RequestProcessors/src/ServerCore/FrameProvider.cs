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

        /// <summary>Attaches the queue under the provider's own id, so Unsubscribe detaches it.</summary>
        public void Subscribe(RealTimeCameraChannel channel, ChannelStreamTypes streamType) => channel.AttachFrameQueue(streamType, id, queue);

        public void Unsubscribe(RealTimeCameraChannel channel) => channel.FullDetachFrameQueue(id);

        /// <summary>Waits up to 100 ms for frames; an empty list when none came (the queue gives null).</summary>
        public List<FrameRef> GetFrames() => queue.DequeueAll(100) ?? new List<FrameRef>();

        private readonly Guid id = Guid.NewGuid();
    }
}
