/*
 * A named watchdog client that starts, stops, sends a status byte, fetches watchdog info and
 * checks liveness, all asynchronously.
 */
namespace RequestProcessors
{
    public interface IWatchdogClient
    {
        string WatchdogName { get; }
        /// <summary>
        /// Each token defaults to default(CancellationToken), which is CancellationToken.None and
        /// never cancels, so callers may leave it out.
        /// </summary>
        System.Threading.Tasks.Task SendStatusAsync(byte status, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        System.Threading.Tasks.Task StartAsync(System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        System.Threading.Tasks.Task StopAsync(System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        System.Threading.Tasks.Task<Gardalor.ClientServer.Watchdog.WatchdogInfo> GetWatchdogInfoAsync(System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        System.Threading.Tasks.Task<bool> CheckAliveAsync(System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
    }
}
