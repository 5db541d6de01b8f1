/*
 * Contract that produces a scheduled report host from report settings and a context.
 */
using Gardalor.ScheduledReports;
using SerializationMarkers;

namespace ColorTools
{
    public interface IReportGenerator
    {
        IScheduledReportHost GenerateReport(IScheduledReportSettings settings, ReportContext context);
    }
}
