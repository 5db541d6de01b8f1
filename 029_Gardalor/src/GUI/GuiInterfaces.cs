/*
 * Declares the contracts plug-ins use to reach the client's screens. A full-screen presenter shows
 * an arbitrary UI element and raises events when it closes, presents a video viewer or hides what
 * it shows. A screens controller opens reports, exports the archive at a UTC time for a channel
 * and creates presenters for a given container. IPluginReport adds an initialization step to
 * IReport, and a contravariant check delegate is kept under Obsolete.
 */
namespace Gardalor.GUI
{
  using Gardalor.Common;
  using Gardalor.GUI.Reports;

  public interface IFullScreenController
  {
    event System.Action FullScreenClosed;
    event System.EventHandler<VideoViewerPresentedEventArgs> VideoViewerPresented;
    event System.Action PresentedElementHidden;
    bool IsFullscreenOpen { get; }
    void Hide();
    void Present(object uiElement, bool enableDoubleClick, bool enableManyControlsInsideIfNeeded, bool showCloseButton);
    object PresentedUiElement { get; }
  }
}

namespace Gardalor.GUI
{
  using Gardalor.Common;
  using Gardalor.GUI.Reports;

  public interface IGuiScreensInteractionController
  {
    IFullScreenController GridCellFullScreenController { get; }
    void OpenReports(System.Guid pluginId, IPluginReportSettings pluginReportSettings);
    void ExportArchive(System.DateTime exportUtcTime, System.Guid selectedChannelId);
    IFullScreenController CreateFullScreenController(object fullScreenContainerContentControl);
  }
}

namespace Gardalor.GUI.Reports
{
  using Gardalor.Common;

  public interface IPluginReport : IReport, IComponent, System.IDisposable
  {
    bool Initialized { get; set; }
    void Initialize(IPluginHost pluginClientReportSettings, IPluginReportSettings pluginReportSettings, Gardalor.GUI.IFullScreenController fullScreenController);
  }
}

namespace Gardalor.GUI
{
  using Gardalor.GUI.Reports;

  [System.Obsolete]
  public delegate bool ParameterCheckDelegate<in T>(T newValue);
}
