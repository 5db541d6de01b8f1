using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    [Serializable]

    public class LimitArchiveRecordRateCommand : Gardalor.RealTimeFrameProviding.ChannelCommand
    {
        public LimitArchiveRecordRateCommand()
        {
        }

        public LimitArchiveRecordRateCommand(Guid channelId, Gardalor.RecordInitiatorTypes initiator, int interval, bool arg3)
        {
            ChannelId = channelId;
            Initiator = initiator;
            Interval = interval;
            Arg3 = arg3;
        }

        public Gardalor.RecordInitiatorTypes Initiator { get; set; }
        public int Interval { get; set; }
        public bool Arg3 { get; set; }

    }
}
