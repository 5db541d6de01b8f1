using System;
using System.Collections.Generic;
using System.Windows;

namespace Gardalor.Analysis.TrackerNS
{
    /// <summary>
    /// One alert of the tracker settings: its processor, name, type, direction, points (frame
    /// fractions; a new alert is a counting line across the middle of the frame) and time, and the
    /// people-counting options (object size, method, optical flow).
    /// </summary>
    [Serializable]
    public class AlertSettings
    {
        public AlertSettings()
        {
        }

        public AlertSettings(AlertType type)
        {
            AlertType = type;
        }

        public Guid ProcessorGuid;
        public string Name;
        public AlertType AlertType;
        public Direction Direction;
        public List<Point> Points = new List<Point> { new Point(0.5, 0.1), new Point(0.5, 0.9) };
        public int Time;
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
        /// <summary>Counts are saved to CSV files in PathToSavedPCData: one row per SavePCDataDuration, a new file every SavePCDataUnloadFrequency.</summary>
        public bool IsSavePCData { get; set; }
        public string PathToSavedPCData { get; set; }
#pragma warning disable 618
        public PeopleCountingReportPeriodDuration SavePCDataDuration { get; set; }
        public PeopleCountingReportPeriodDuration SavePCDataUnloadFrequency { get; set; }
#pragma warning restore 618
    }
}
