using System;

namespace ServerCore
{
    public class MobilePushService
    {
    }
}
