using System;
using System.Collections.Generic;

namespace Gardalor.RealTimeFrameProviding
{
    [Serializable]

    public class ChannelCommand
    {
        public Guid ChannelId { get; set; }
    }
}
