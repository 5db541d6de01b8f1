namespace Gardalor.GUI.Reports
{
    /// <summary>
    /// Settings a plug-in report is opened with.
    /// </summary>
    public interface IPluginReportSettings
    {
    }
}
