using System;
using ServerCore;

namespace RequestProcessors
{
    [Serializable]
    public class MobilePushAndroidDeviceInfo : Gardalor.MobilePushDeviceInfo
    {
        public override MobilePushOs MobileOs => MobilePushOs.Android;
    }
}
