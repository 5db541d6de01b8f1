/*
 * Chart time steps from a minute to a month, numbered 0 to 4, each with a Description text key.
 * TenMinutes uses a key outside the GUI.Report.TimePreset group.
 */
namespace PlateRecognition.Report.Parking.Counting
{
    public enum ChartStep
    {
        [System.ComponentModel.Description("GUI.Report.TimePreset.Minute")] Minute,
        [System.ComponentModel.Description("Plugins.AbandonedObject.DetectionTme10min")] TenMinutes,
        [System.ComponentModel.Description("GUI.Report.TimePreset.Hour")] Hour,
        [System.ComponentModel.Description("GUI.Report.TimePreset.Day")] Day,
        [System.ComponentModel.Description("GUI.Report.TimePreset.Mounth")] Month
    }
}
