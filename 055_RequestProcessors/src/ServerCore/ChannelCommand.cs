using System;
using System.Collections.Generic;

namespace ServerCore
{
    /// <summary>A command to one or more channels' devices; ClientId tells apart the clients that send them.</summary>
    [Serializable]
    public class ChannelCommand
    {
        public int ClientId { get; set; }
        public List<Guid> ChannelIds { get; set; } = new List<Guid>();
    }
}
