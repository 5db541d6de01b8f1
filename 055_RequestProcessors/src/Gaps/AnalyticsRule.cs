using System;

namespace Logging
{
    public class AnalyticsRule
    {
    }
}
