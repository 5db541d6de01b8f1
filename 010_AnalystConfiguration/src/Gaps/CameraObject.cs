using System;
using System.Collections.Generic;

namespace Gardalor.Gis
{
    [Serializable]

    public class CameraObject
    {
        // <gen>
        public Guid ChannelId { get; set; }
        // </gen>
    }
}
