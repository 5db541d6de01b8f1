using System;
using System.Collections.Generic;

namespace Gardalor.Gis
{
    [Serializable]

    public class CameraObject : BaseObject
    {
        public Guid ChannelId { get; set; }
    }
}
