/*
 * Reports readiness and the date-time at which configuration was last applied.
 */
using Logging;

namespace RequestProcessors
{
    public interface IEnabledState : IAnalyticsLifecycle
    {
        bool IsReady();

        ServerCore.ApplyingDateTime GetLastApplyingConfigDateTime();
    }
}
