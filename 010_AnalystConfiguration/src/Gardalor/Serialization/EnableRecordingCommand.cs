using System;
using System.Collections.Generic;

namespace Gardalor.Serialization
{
    [Serializable]

    public class EnableRecordingCommand : Gardalor.RealTimeFrameProviding.ChannelCommand
    {
        public EnableRecordingCommand()
        {
        }

        public EnableRecordingCommand(Guid channelId, RecordInitiatorTypes initiator, int interval)
        {
            ChannelId = channelId;
            Initiator = initiator;
            Interval = interval;
        }

        public RecordInitiatorTypes Initiator { get; set; }
        /// <summary>How long the recording runs, in milliseconds.</summary>
        public int Interval { get; set; }

    }
}
