using System;

namespace Logging
{
    public interface IAnalyticsLifecycle
    {
    }
}
