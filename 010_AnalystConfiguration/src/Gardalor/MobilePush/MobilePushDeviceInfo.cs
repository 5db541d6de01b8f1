using System;
using System.Collections.Generic;

namespace Gardalor.MobilePush
{
    [Serializable]

    public class MobilePushDeviceInfo
    {
        public string Token { get; set; }
    }
}
