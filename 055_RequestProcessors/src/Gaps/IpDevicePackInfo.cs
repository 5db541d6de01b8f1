using System;

namespace ServerCore
{
    public class IpDevicePackInfo
    {
    }
}
