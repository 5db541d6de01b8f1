/*
 * Declares a scheduled-report host that callers subscribe to for capability changes and refreshes,
 * using paired add and remove methods. It also reports whether it is running, its current
 * capability and its settings, and lets a caller set the refresh interval.
 */
using Gardalor.ScheduledReports;
using System;

namespace ColorTools
{
    public interface IScheduledReportHost
    {
        /// <summary>
        /// SpecialName flags these members to metadata readers as having special names, as event
        /// and property accessors are flagged.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        void AddCapabilityChangedHandler(Action<IScheduledReportCapability> handler);

        [System.Runtime.CompilerServices.SpecialName]
        void RemoveCapabilityChangedHandler(Action<IScheduledReportCapability> handler);

        [System.Runtime.CompilerServices.SpecialName]
        void AddRefreshedHandler(System.Action handler);

        [System.Runtime.CompilerServices.SpecialName]
        void RemoveRefreshedHandler(System.Action handler);

        [System.Runtime.CompilerServices.SpecialName]
        bool IsRunning();

        [System.Runtime.CompilerServices.SpecialName]
        IScheduledReportCapability CurrentCapability();

        IScheduledReportSettings GetSettings();

        void SetRefreshInterval(TimeSpan interval);
    }
}
