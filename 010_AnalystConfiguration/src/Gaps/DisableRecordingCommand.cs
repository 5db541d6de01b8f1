using System;
using System.Collections.Generic;

namespace Gardalor.Serialization
{
    [Serializable]

    public class DisableRecordingCommand : Gardalor.RealTimeFrameProviding.ChannelCommand
    {
        public DisableRecordingCommand()
        {
        }

        public DisableRecordingCommand(Guid channelId, object unknown)
        {
            ChannelId = channelId;
            Unknown = unknown;
        }

        public Guid ChannelId { get; set; }
        public object Unknown { get; set; }

    }
}
