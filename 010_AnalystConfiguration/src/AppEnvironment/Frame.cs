using Gardalor.RealTimeFrameProviding;
using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    [Serializable]

    public class Frame
    {
        // <gen>
        public RawFrameWrapper FrameWrapper { get; set; }
        // </gen>
    }
}
