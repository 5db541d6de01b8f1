using System;
using System.Collections.Generic;
using System.Windows;

namespace Gardalor.Analysis.TrackerNS
{
    /// <summary>
    /// Settings of the people-counting analyst on one channel, as stored (binary) in the channel's analyst settings.
    /// </summary>
    [Serializable]
    public class ChannelSettings
    {
        public List<AlertSettings> Alerts { get; set; } = new List<AlertSettings>();
        public DateTime ZeroCountingTimeLocal { get; set; }
        public CntResetPeriodType CountingPeriodType { get; set; }
        public bool UseChannelResetCounterSettings { get; set; }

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

    /// <summary>
    /// One counting line: its two points (frame fractions), object size and method.
    /// </summary>
    [Serializable]
    public class AlertSettings
    {
        public AlertSettings()
        {
        }

        public AlertSettings(AlertType type)
        {
            Type = type;
        }

        public AlertType Type { get; set; }

        public List<Point> Points { get; set; } = new List<Point> { new Point(0.5, 0.1), new Point(0.5, 0.9) };
        public float ObjWidth_PC { get; set; } = 0.1f;
        public float ObjHeight_PC { get; set; } = 0.2f;
        public float OutSizeScale { get; set; } = 1f;
        public PeopleCountingMethod PCMethod { get; set; } = PeopleCountingMethod.Single;
#pragma warning disable 618
        public PeopleCountingVariant PCVariant { get; set; }
#pragma warning restore 618
        public OpticalFlowSensitivity OFSensitivity { get; set; } = OpticalFlowSensitivity.Medium;
        public bool FullFrameOpticalFlow { get; set; }
        public bool IsFirstDirectionEnter_PeopleCounting { get; set; } = true;
    }
}
