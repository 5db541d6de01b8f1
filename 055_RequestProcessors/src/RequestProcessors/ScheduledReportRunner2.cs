/*
 * Produces a scheduled report result by passing the report settings carried inside the send
 * settings, and the cancellation token, to the injected generator, and returning what it produces.
 */
using System.Threading;
using System.Threading.Tasks;
using Gardalor.ScheduledReports;

namespace RequestProcessors
{
    internal sealed class ScheduledReportRunner2
    {
        private readonly IScheduledReportGenerator _generator;

        public ScheduledReportRunner2(IScheduledReportGenerator generator)
        {
            _generator = generator;
        }

        public async Task<IScheduledReportResult> RunAsync(IScheduledReportSettingsForSend settings, CancellationToken cancellationToken)
        {
            return await _generator.GenerateReportAsync(settings.ReportSettings, cancellationToken);
        }
    }
}
