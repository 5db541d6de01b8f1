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

        public DisableRecordingCommand(Guid channelId, dynamic unknown)
        {
            ChannelId = channelId;
            Unknown = unknown;
        }

        public Guid ChannelId { get; set; }
        public dynamic Unknown { get; set; }

    }
}
