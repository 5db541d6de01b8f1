/*
 * Defines a plug-in report: it supplies settings and presentation controls as plain objects,
 * builds on BuildReport, can be cancelled, and reports progress as a double, plus completion and
 * failure messages, through events.
 */
namespace Gardalor.GUI.Reports
{
  using Gardalor.Common;

  public interface IReport : IComponent, System.IDisposable
  {
    System.Guid PluginId { get; }
    string ButtonReportText { get; }
    event System.Action SuccesCompleted;
    event System.Action<string> ExeptionOccured;
    event System.Action ReportOngoing;
    event System.Action<double> ProgressChanged;
    event System.Action DatabaseChanged;
    event System.Action SettingsChanged;
    bool IsAutoBuildReportAtStartup { get; }
    bool IsReportContentScrollDisabled { get; }
    object GetSettingsControl();
    object GetPresentationControl();
    void BuildReport();
    void CancelReportBuilding();
  }
}
