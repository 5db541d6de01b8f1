using System;

namespace ServerCore
{
    public class RemoteAnalyticsServiceBase
    {
    }
}
