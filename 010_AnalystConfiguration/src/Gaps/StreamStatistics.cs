using System;
using System.Collections.Generic;

namespace Gardalor.RealTimeFrameProviding.Statistics
{
    [Serializable]

    public class StreamStatistics
    {
        // <gen>
        public bool TryGetStreamSize(out object size) { size = default(object); throw new NotImplementedException(); }
        // </gen>
    }
}
