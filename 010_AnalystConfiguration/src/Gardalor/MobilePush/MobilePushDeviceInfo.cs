using System;
using System.Collections.Generic;

namespace Gardalor.MobilePush
{
    [Serializable]

    public class MobilePushDeviceInfo
    {
        // <gen>
        public string Token { get; set; }
        // </gen>
    }
}
