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

        public EnableRecordingCommand(Guid channelId, object unknown, object arg2)
        {
            ChannelId = channelId;
            Unknown = unknown;
            Arg2 = arg2;
        }

        public Guid ChannelId { get; set; }
        public object Unknown { get; set; }
        public object Arg2 { get; set; }

    }
}
