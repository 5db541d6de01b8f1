using Gardalor.RealTimeFrameProviding;
using System;
using System.Collections.Generic;

namespace AppEnvironment
{
    [Serializable]

    public class InitiatorProvider
    {
        // <gen>
        public static EventInitiator i5ng1xR8Tb() { throw new NotImplementedException(); }
        // </gen>
    }
}
