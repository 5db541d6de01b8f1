using System;
using ServerCore;

namespace Gardalor.ClientServer
{
    [Serializable]
    public class MobilePushDebugAppleDeviceInfo : Gardalor.MobilePushDeviceInfo
    {
        public override MobilePushOs MobileOs => MobilePushOs.IOSDebug;
    }
}
