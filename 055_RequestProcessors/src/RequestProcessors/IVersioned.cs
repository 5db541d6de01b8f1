/*
 * Reports a version string within the analytics lifecycle.
 */
using Logging;

namespace RequestProcessors
{
    public interface IVersioned : IAnalyticsLifecycle
    {
        string GetVersion();
    }
}
