using System;
using System.Collections.Generic;

namespace Gardalor.RealTimeFrameProviding
{
    [Serializable]

    public class State
    {
        // <gen>
        public bool ArchiveRec { get; set; }
        public object GetStreamStateCopy() { throw new NotImplementedException(); }
        public bool IsAnalogCameraConnected { get; set; }
        // </gen>
    }
}
