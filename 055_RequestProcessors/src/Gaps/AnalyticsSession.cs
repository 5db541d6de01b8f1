using System;

namespace ServerCore
{
    public class AnalyticsSession
    {
    }
}
