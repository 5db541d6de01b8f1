using System;

namespace Gardalor.Config
{
    /// <summary>
    /// When replication from a peer server runs: one daily window (StartTime, MaxDurationInHoursD)
    /// or, with IsNotOneShedulerForAllDaysOfWeak, a window per weekday (1 is Monday), and how old
    /// and how recent the copied data may be.
    /// </summary>
    [Serializable]
    public partial class ReplicationSheduler
    {
        public bool IsActive { get; set; }

        public bool IsNotOneShedulerForAllDaysOfWeak { get; set; }

        public DateTime StartTime { get; set; }

        public double MaxDurationInHoursD { get; set; } = 24;

        public double MaxDaysBeforeReplicationD { get; set; } = 30;

        public double MinHoursAfterReplicationD { get; set; }

        public bool IsDay1 { get; set; }
        public bool IsDay2 { get; set; }
        public bool IsDay3 { get; set; }
        public bool IsDay4 { get; set; }
        public bool IsDay5 { get; set; }
        public bool IsDay6 { get; set; }
        public bool IsDay7 { get; set; }

        public DateTime StartTime1 { get; set; }
        public DateTime StartTime2 { get; set; }
        public DateTime StartTime3 { get; set; }
        public DateTime StartTime4 { get; set; }
        public DateTime StartTime5 { get; set; }
        public DateTime StartTime6 { get; set; }
        public DateTime StartTime7 { get; set; }

        public double MaxDurationInHoursD1 { get; set; }
        public double MaxDurationInHoursD2 { get; set; }
        public double MaxDurationInHoursD3 { get; set; }
        public double MaxDurationInHoursD4 { get; set; }
        public double MaxDurationInHoursD5 { get; set; }
        public double MaxDurationInHoursD6 { get; set; }
        public double MaxDurationInHoursD7 { get; set; }
    }
}
