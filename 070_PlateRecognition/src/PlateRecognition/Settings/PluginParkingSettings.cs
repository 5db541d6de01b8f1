/*
 * Declares three enums: an operating system type, a reset period, and a scheduled report content
 * type. The last two carry Description text keys.
 */
using System.ComponentModel;

namespace PlateRecognition.Settings
{
    public enum OSType
    {
        Windows,
        Linux
    }

    /// <summary>
    /// Тип сброса
    /// </summary>
    public enum ResetPeriodType
    {
        /// <summary>
        /// None is 0, so an unset value means no reset.
        /// </summary>
        [Description("GUI.Tracker.ZeroTimeSetterPCControl.ResetPeriodNoReset")] None = 0,
        [Description("GUI.Tracker.ZeroTimeSetterPCControl.ResetPeriod12Hour")] Hours12 = 1,
        [Description("GUI.Tracker.ZeroTimeSetterPCControl.ResetPeriod1Day")] Days1 = 2,
        [Description("GUI.Tracker.ZeroTimeSetterPCControl.ResetPeriod7Day")] Days7 = 3
    }

    public enum ScheduledReportContentType
    {
        /// <summary>
        /// Standard is 0, so an unset value selects it.
        /// </summary>
        [Description("AutoVPRSPlugin.Header")] Standard,
        [Description("AutoVPRSPlugin.Enums.ParkingTraffic")] ParkingTraffic,
        [Description("AutoVPRSPlugin.Enums.ParkingCountingCars")] ParkingCountingCars
    }
}
