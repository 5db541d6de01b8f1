using System;
using System.Collections.Generic;

namespace Gardalor.ClientServer
{
    [Serializable]

    public class ServerIsAvailableInfo
    {
        // <gen>
        public Guid ServerId { get; set; }
        public bool IsActive { get; set; }
        public bool IsErrorInFramesSaving { get; set; }
        // </gen>
    }
}
