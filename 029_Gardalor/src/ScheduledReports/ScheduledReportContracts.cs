/*
 * Declares scheduled-report contracts. A generator produces a result asynchronously from settings
 * under a cancellation token and exposes a capability listing the report types it offers. Settings
 * carry the period, type, time intervals and channel ids, are checked with IsValid and compared
 * through IEquatable.
 */
namespace Gardalor.ScheduledReports
{
  using System.ComponentModel;
  using System.Collections.Generic;

  public interface IScheduledReportCapability
  {
    IEnumerable<ScheduledReportType> AvailableReportTypes { get; }
  }

  public interface IScheduledReportGenerator
  {
    System.Threading.Tasks.Task<IScheduledReportResult> GenerateReportAsync(IScheduledReportSettings reportSettings, System.Threading.CancellationToken token);
    IScheduledReportCapability Capability { get; }
  }

  public interface IScheduledReportResult
  {
    string ResultSummary { get; }
    ScheduledReportType ReportType { get; }
  }

  public interface IScheduledReportSettings : System.IEquatable<IScheduledReportSettings>
  {
    Common.ReportPeriod Period { get; set; }
    ScheduledReportType ScheduledReportType { get; set; }
    System.Collections.Generic.List<Gardalor.Action_.TimeInterval> Intervals { get; set; }
    System.Collections.Generic.List<System.Guid> ChannelIds { get; set; }

    bool IsValid();
  }

  public enum ScheduledReportType
  {
    [Description("Common.Action.Table")]
    Table = 0,
    [Description("Common.Action.Chart")]
    Chart = 1,
    [Description("Common.Action.CsvFile")]
    Csv = 2,
    [Description("Common.Action.Xlsx")]
    Xlsx = 3,
    // Report kinds the face module offers: faces tracked, faces recognised.
    FaceTracking = 4,
    FaceRecognition = 5
  }
}
