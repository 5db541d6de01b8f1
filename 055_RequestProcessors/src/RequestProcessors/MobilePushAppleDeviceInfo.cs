using System;
using ServerCore;

namespace RequestProcessors
{
    [Serializable]
    public class MobilePushAppleDeviceInfo : Gardalor.MobilePushDeviceInfo
    {
        public override MobilePushOs MobileOs => MobilePushOs.iOS;
    }
}
