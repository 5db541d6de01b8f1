using System;
using System.Collections.Generic;

namespace Gardalor.Analysis.TrackerNS
{
    /// <summary>
    /// Per-channel settings of the tracker analysts as stored (binary) in a channel's analyst
    /// settings: the alerts (zones, lines, the people-counting line), the object classes and
    /// tracking mode of the tracker, and the counter reset of the people counter.
    /// </summary>
    [Serializable]
    public class ChannelSettings : ChannelSettingsBase
    {
        public List<AlertSettings> Alerts = new List<AlertSettings>();
        public ObjectClasses ObjectClasses;
        public bool UseAdvancedTracking;
        public DateTime ZeroCountingTimeLocal { get; set; }
        public CntResetPeriodType CountingPeriodType { get; set; }
        public bool UseChannelResetCounterSettings { get; set; }

        /// <summary>The people counter counts by optical flow (the Mass method, crowds) rather than by tracking single people; no settings = tracking.</summary>
        public static bool NeedFlowPeopleCounter(ChannelSettings settings)
        {
            return settings != null && settings.Alerts.Count > 0 && settings.Alerts[0].PCMethod == PeopleCountingMethod.Mass;
        }

        /// <summary>One counting line across the middle of the frame, counters reset daily at midnight.</summary>
        public static ChannelSettings GetDefaultSettings()
        {
            return new ChannelSettings
            {
                Alerts = new List<AlertSettings> { new AlertSettings() },
                ZeroCountingTimeLocal = DateTime.Today,
                CountingPeriodType = CntResetPeriodType.T24hour
            };
        }
    }
}
