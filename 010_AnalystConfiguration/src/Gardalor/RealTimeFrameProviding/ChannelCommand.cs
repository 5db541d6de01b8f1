using System;
using System.Collections.Generic;

namespace Gardalor.RealTimeFrameProviding
{
    [Serializable]

    public class ChannelCommand
    {
        // <gen>
        public Guid ChannelId { get; set; }
        // </gen>
    }
}
