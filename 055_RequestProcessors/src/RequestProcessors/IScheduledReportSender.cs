using System.Threading;
using System.Threading.Tasks;
using Gardalor.ScheduledReports;

namespace RequestProcessors
{
    /// <summary>Sends a built report the way its settings say.</summary>
    public interface IScheduledReportSender<T>
    {
        Task SendAsync(IScheduledReportResult reportResult, T settings, CancellationToken cancellationToken);
    }
}
