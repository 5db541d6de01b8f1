/*
 * A startable, disposable monitor that also takes part in the analytics lifecycle.
 */
using Logging;

namespace RequestProcessors
{
    public interface ConnectionMonitor : IAnalyticsLifecycle, System.IDisposable
    {
        void Start();
    }
}
