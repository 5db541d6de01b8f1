using Gardalor.RealTimeFrameProviding;
using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    [Serializable]

    public class Frame
    {
        public RawFrameWrapper FrameWrapper { get; set; }
    }
}
