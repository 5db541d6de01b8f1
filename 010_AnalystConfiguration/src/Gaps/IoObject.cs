using System;
using System.Collections.Generic;

namespace Gardalor.Gis
{
    [Serializable]

    public class IoObject
    {
        // <gen>
        public Guid ChannelId { get; set; }
        // </gen>
    }
}
