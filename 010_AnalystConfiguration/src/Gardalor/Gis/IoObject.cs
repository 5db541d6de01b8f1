using System;
using System.Collections.Generic;

namespace Gardalor.Gis
{
    [Serializable]

    public class IoObject : BaseObject
    {
        public Guid ChannelId { get; set; }
    }
}
