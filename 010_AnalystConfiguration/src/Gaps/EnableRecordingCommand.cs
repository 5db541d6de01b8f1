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

        public EnableRecordingCommand(Guid channelId, dynamic unknown, dynamic arg2)
        {
            ChannelId = channelId;
            Unknown = unknown;
            Arg2 = arg2;
        }

        public Guid ChannelId { get; set; }
        public dynamic Unknown { get; set; }
        public dynamic Arg2 { get; set; }

    }
}
