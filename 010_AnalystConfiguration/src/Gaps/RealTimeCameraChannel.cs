using CommonTools.DataQueue;
using Gardalor.IpDevices;
using System;
using System.Collections.Generic;

namespace Gardalor.RealTimeFrameProviding
{
    [Serializable]

    public class RealTimeCameraChannel
    {
        public RealTimeCameraChannel()
        {
        }

        public RealTimeCameraChannel(bool arg0, bool arg1)
        {
            Arg0 = arg0;
            Arg1 = arg1;
        }

        public bool Arg0 { get; set; }
        public bool Arg1 { get; set; }

        // <gen>
        public void ExecCommand(ChannelCommand channelCommand, bool arg1) { throw new NotImplementedException(); }
        public object EventReceiver { get; set; }
        public void DisableAutoStart(object serverMotionDetector) { throw new NotImplementedException(); }
        public void DisableStreamType(object summary) { throw new NotImplementedException(); }
        public void EnableAutoStart(object archive) { throw new NotImplementedException(); }
        public void AttachFrameQueue(ChannelStreamTypes streamType, Guid m_requestId, DataQueue<FrameRef> m_frameReceiver) { throw new NotImplementedException(); }
        public void DetachFrameQueue(ChannelStreamTypes streamType, Guid m_requestId) { throw new NotImplementedException(); }
        public AccessRules.ICameraService CameraService { get; set; }
        public Guid ChannelId { get; set; }
        public string Name { get; set; }
        public void AttachEventQueue(object queueId, object eventQueue) { throw new NotImplementedException(); }
        public void DetachEventQueue(object queueId) { throw new NotImplementedException(); }
        public void FullDetachFrameQueue(object queueId) { throw new NotImplementedException(); }
        public bool GetStreamsStatistics() { throw new NotImplementedException(); }
        public State State { get; set; }
        // </gen>
    }
}
