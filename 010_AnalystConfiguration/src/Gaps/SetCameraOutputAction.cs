using System;
using System.Collections.Generic;

namespace Gardalor.Action_
{
    [Serializable]

    public class SetCameraOutputAction
    {
        // <gen>
        public Int32 PortID { get; set; }
        public Int32 Value { get; set; }
        // </gen>
    }
}
