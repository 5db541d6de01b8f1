using System;

namespace ServerCore
{
    public enum AvailabilityStatus
    {
    }
}
