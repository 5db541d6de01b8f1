using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using ActivityReporting;
using PluginContracts;
using Gardalor.Analysis;
using Gardalor.ScheduledReports;
using Localization;

// What 048 calls from its host: the report-generating analyst base on the 029 analyst contract, the frame with
// its time the analyst reads, the plug-in environment, the analyst marker, its name text and
// the report service and capability (021's under the names 048 calls).
namespace ReportAnalysts
{
    /// <summary>
    /// A channel frame as the analyst gets it, with the frame's time.
    /// </summary>
    public class TimedFrame
    {
        private readonly ImageFrame _frame;
        private readonly DateTime _time;

        public TimedFrame(ImageFrame frame, DateTime time)
        {
            _frame = frame;
            _time = time;
        }

        public ImageFrame Frame => _frame;

        public DateTime bVgJBiyYhJW() => _time;
    }

    /// <summary>
    /// The analyst's environment: the channel host it runs in, with the archive and the plug-in
    /// settings reports read.
    /// </summary>
    public class FrameContext
    {
        private readonly AnalystHost _host;

        public FrameContext(AnalystHost host)
        {
            _host = host;
        }

        public AnalystHost Host => _host;

        public object GetArchiveService() => _host.GetArchiveService();

        public object GetSystemConfiguration() => _host.GetSystemConfiguration();
    }

    /// <summary>
    /// Marks a video analyst that produces data for scheduled reports.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ReportDataAnalystAttribute : Attribute
    {
    }

    /// <summary>
    /// A video analyst that keeps data for reports, on the 029 analyst contract: the host's
    /// initialisation starts it, frames come with their time (the time they reach it when the host
    /// gives none), output configuration is its post-processing.
    /// </summary>
    public abstract class ReportGeneratorBase : VideoAnalyst
    {
        public abstract void OnStart(Guid instanceId, FrameContext pluginEnvironment, AnalystInitialisation panelConfiguration);

        public abstract void ProcessFrame(TimedFrame frameData, FrameProcessor frameConfig, AnalystOutput metadata);

        public abstract AnalystOutputConfiguration PostProcess(Guid instanceId, AnalystOutputRequest info, AnalystOutputConfiguration originalBitmaps);

        public abstract bool IsThreadSafe { get; }

        public abstract List<VideoAnalystZone> CreateAnalystZones(object setup);

        public override void Initialise(Guid id, AnalystHost host, AnalystInitialisation initialisation) => OnStart(id, new FrameContext(host), initialisation);

        public override void ProcessFrame(ImageFrame frame, FrameProcessor processor, AnalystOutput output) => ProcessFrame(new TimedFrame(frame, DateTime.Now), processor, output);

        public override AnalystOutputConfiguration ConfigureOutput(Guid id, AnalystOutputRequest request, AnalystOutputConfiguration output) => PostProcess(id, request, output);
    }

    public static class FoundRegionExtensions
    {
        /// <summary>
        /// The region's box in the change map's cells.
        /// </summary>
        public static Rect GetCellBox(this ProcessorRegion region) =>
            new Rect(region.GetLeft(), region.GetTop(), region.GetRight() - region.GetLeft() + 1, region.GetBottom() - region.GetTop() + 1);
    }
}

namespace MacroscopActivityMonitoring
{
    /// <summary>
    /// 021's report capability under the name 048 calls.
    /// </summary>
    public class ReportCapability : ActivityMonitoringReportCapability
    {
    }

    /// <summary>
    /// 021's scheduled report provider under the names 048 calls: the host's archive and system
    /// configuration (the channels' zone settings) are what it reads.
    /// </summary>
    public class ReportService
    {
        private static readonly ReportService Instance = new ReportService();

        public static ReportService GetInstance() => Instance;

        public Task<IScheduledReportResult> GenerateReportAsync(IScheduledReportSettings settings, object archive, object settingsProvider, CancellationToken token) =>
            ScheduledReportProvider.GetInstance().GenerateReportAsync(settings, (Gardalor.Common.IArchiveService)archive,
                new Archiving2.PluginSettingsProvider((Gardalor.Common.ISystemConfiguration)settingsProvider), token);
    }
}

namespace LocalizedTexts.Plugins
{
    internal static class ActivityMonitoringTexts
    {
        public static string PluginName() => LocalizationStore.Instance().GetString("Plugins.ActivityMonitoring.PluginName");
    }
}
