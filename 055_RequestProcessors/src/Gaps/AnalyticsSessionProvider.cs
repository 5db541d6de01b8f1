using System;

namespace ServerCore
{
    public class AnalyticsSessionProvider
    {
    }
}
