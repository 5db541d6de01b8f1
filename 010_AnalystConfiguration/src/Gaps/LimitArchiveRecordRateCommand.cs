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

        public LimitArchiveRecordRateCommand(Guid channelId, dynamic unknown, int interval, bool arg3)
        {
            ChannelId = channelId;
            Unknown = unknown;
            Interval = interval;
            Arg3 = arg3;
        }

        public Guid ChannelId { get; set; }
        public dynamic Unknown { get; set; }
        public int Interval { get; set; }
        public bool Arg3 { get; set; }

    }
}
