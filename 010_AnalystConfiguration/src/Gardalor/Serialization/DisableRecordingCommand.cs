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

        public DisableRecordingCommand(Guid channelId, RecordInitiatorTypes initiator)
        {
            ChannelId = channelId;
            Initiator = initiator;
        }

        public RecordInitiatorTypes Initiator { get; set; }

    }
}
