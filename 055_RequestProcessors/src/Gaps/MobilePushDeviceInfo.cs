using System;

namespace Gardalor
{
    public class MobilePushDeviceInfo
    {
    }
}
