using System;

namespace ServerCore
{
    public class InactiveDeviceResponse
    {
    }
}
