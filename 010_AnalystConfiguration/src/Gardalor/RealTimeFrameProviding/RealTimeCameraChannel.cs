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

        public void ExecCommand(ChannelCommand channelCommand, bool waitForResult = false) { throw new NotImplementedException(); }
        public dynamic EventReceiver { get; set; }
        public void DisableAutoStart(dynamic serverMotionDetector) { throw new NotImplementedException(); }
        public void DisableStreamType(dynamic summary) { throw new NotImplementedException(); }
        public void EnableAutoStart(dynamic archive) { throw new NotImplementedException(); }
        public void AttachFrameQueue(AnalystConfiguration.ChannelStreamTypes streamType, Guid m_requestId, DataQueue<FrameRef> m_frameReceiver) { throw new NotImplementedException(); }
        public void DetachFrameQueue(AnalystConfiguration.ChannelStreamTypes streamType, Guid m_requestId) { throw new NotImplementedException(); }
        public AccessRules.ICameraService CameraService { get; set; }
        public Guid ChannelId { get; set; }
        public string Name { get; set; }
        public void AttachEventQueue(dynamic queueId, dynamic eventQueue) { throw new NotImplementedException(); }
        public void DetachEventQueue(dynamic queueId) { throw new NotImplementedException(); }
        public void FullDetachFrameQueue(dynamic queueId) { throw new NotImplementedException(); }
        public Gardalor.RealTimeFrameProviding.Statistics.StreamsStatistics GetStreamsStatistics() { throw new NotImplementedException(); }
        public State State { get; set; }
    }
}
