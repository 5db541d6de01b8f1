/*
 * Heat map states for a channel; GetStatus returns NoArchive for unknown channels.
 */
namespace HeatMaps.GUI.ReportGenerator
{
    public enum HeatMapStatus
    {
        Ok = 0,
        NoData = 1,
        NoArchive = 2,
        ExcludedTime = 3
    }
}
