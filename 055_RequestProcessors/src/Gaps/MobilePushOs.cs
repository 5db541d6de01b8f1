using System;

namespace ServerCore
{
    public enum MobilePushOs
    {
    }
}
