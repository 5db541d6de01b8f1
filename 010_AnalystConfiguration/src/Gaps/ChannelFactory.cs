using Gardalor;
using Gardalor.RealTimeFrameProviding;
using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    [Serializable]

    public class ChannelFactory
    {
        // <gen>
        public RealTimeCameraChannel GetRealTimeCameraChannel(Guid id, AuthInfo authInfo) { throw new NotImplementedException(); }
        public dynamic FlW57AA3w33(dynamic mPLAJrOlPTt, dynamic p2Wdrmktl5r) { throw new NotImplementedException(); }
        // </gen>
    }
}
